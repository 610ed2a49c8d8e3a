/*
 * COM-visible dual interface for a report's text, status, name, merchant and terminal IDs and
 * error, with ErrorOccurred to test for an error.
 */
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    [ComVisible(true), Guid("00AF7B0F-4342-487E-AECA-4749BC236656"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IReport
    {
        string GetTerminalID();
        string GetMerchantID();
        Error GetError();
        string GetText();
        string GetStatus();
        string GetyyyyMMdd();
        string GetName();
        bool ErrorOccurred();
    }
}
