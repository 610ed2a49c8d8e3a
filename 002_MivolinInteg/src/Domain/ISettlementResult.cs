/*
 * COM-visible dual interface for a settlement result: business day, result, message, IDs and any
 * error.
 */
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    [ComVisible(true), Guid("72C4C433-A5D7-4F40-8C95-043D79248BB7"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISettlementResult
    {
        string GetCurrentTerminalBusinessDay();
        string GetResult();
        string GetMessage();
        IError GetError();
        bool ErrorOccurred();
        string GetTerminalID();
        string GetMerchantID();
    }
}
