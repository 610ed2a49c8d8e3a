/*
 * COM-visible dual interface, so its fixed GUID identifies it to COM clients and its members form
 * a published contract. It covers pairing, terminal info, starting or continuing a transaction,
 * settlement and reconciliation reports.
 */
using System.Runtime.InteropServices;
using Mivolin.Common.Settings;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ
{
    [ComVisible(true), Guid("CA4D3769-CBDF-4E74-848B-94EF85069F02"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITerminalAdapter
    {
        void Pair();
        string GetTerminalInformation();
        Transaction StartTransaction(TransactionRequest request);
        Transaction ContinueLastTransaction(POSInformation posInformation);
        ISettlementResult ManualSettlement();
        IReport ReconciliationReport(ReconciliationReportName reportType, string yyyyMMdd, string format);
    }
}
