/*
 * COM-visible dual interface for a question, giving its answers both as an array and as one
 * comma-delimited string.
 */
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    [ComVisible(true), Guid("09150EE7-6D1A-45A7-B11D-F9246D18844C"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IQuestion
    {
        string GetText();
        bool IsInErrorState();
        string[] GetAnswers();
        string GetAnswersCommaDelimited();
    }
}
