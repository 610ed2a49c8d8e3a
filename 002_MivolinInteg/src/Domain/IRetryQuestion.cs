/*
 * COM-visible question that also accepts input through CallDelegate and can be converted to a
 * plain Question.
 */
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    [ComVisible(true), Guid("0F04D814-6D64-4B5D-A444-76044947F015"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRetryQuestion : IQuestion
    {
        void CallDelegate(string inputText);
        Question ConvertToNormalQuestion();
    }
}
