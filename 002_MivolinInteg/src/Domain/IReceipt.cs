/*
 * COM-visible dual interface exposing a receipt's text and whether it needs a signature.
 */
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    [ComVisible(true), Guid("DE850F01-9346-467F-8E38-4A12CFDCD7B0"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IReceipt
    {
        string GetText();
        bool IsSignatureRequired();
    }
}
