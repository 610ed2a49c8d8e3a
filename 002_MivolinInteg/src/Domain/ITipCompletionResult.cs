/*
 * Has the same members as ITabCompletionResult, but its own GUID makes it a separate interface to
 * COM clients.
 */
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    [ComVisible(true), Guid("1BA26DE7-5116-4EB1-9DF6-92E767254DF1"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITipCompletionResult
    {
        string GetResult();
        IError GetError();
        bool ErrorOccurred();
    }
}
