/*
 * Kinds of transaction a start request can ask for; StandardTransactionRequest sends the name
 * lowercased.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    public enum StartRequestType
    {
        Purchase,
        Refund,
        OpenTab,
        BulkBill,
        FullyPaid,
        PartPaid,
        HealthpointClaim,
        HealthpointCancel
    }
}
