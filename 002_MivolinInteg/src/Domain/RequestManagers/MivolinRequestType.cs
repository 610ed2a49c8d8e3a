/*
 * Names each kind of request a manager handles, such as TransactionStatus for status polls and
 * TipCompletion for tips.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    public enum MivolinRequestType
    {
        StartTransaction,
        TransactionStatus,
        Input,
        Cancel,
        Pairing,
        TerminalInformation,
        CloseTab,
        VoidTab,
        TipCompletion,
        ManualSettlement,
        ReconciliationReport,
        AfterpayPurchase,
        AfterpayRefund
    }
}
