/*
 * COM-visible dual interface for a tab completion's result text and error.
 */
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    [ComVisible(true), Guid("481356DF-8CEA-4452-8538-E950C30FA148"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITabCompletionResult
    {
        string GetResult();
        IError GetError();
        bool ErrorOccurred();
    }
}
