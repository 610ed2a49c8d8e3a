using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    /// <summary>
    /// What a COM client reads of an error.
    /// </summary>
    [ComVisible(true), Guid("0E2B5C61-3F0D-4C57-9B0E-6A0C1E2F5D11"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IError
    {
        string StatusCode { get; }
        string TransactionID { get; set; }
        string GetErrorMessage();
        bool IsTransactionStarted();
        string GetTransactionID();
    }
}
