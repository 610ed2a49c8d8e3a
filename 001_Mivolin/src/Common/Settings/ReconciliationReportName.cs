/*
 * Names the four reconciliation reports: summary, detail, claims and payments.
 */
namespace Mivolin.Common.Settings
{
    public enum ReconciliationReportName
    {
        Summary,
        Detail,
        Claims,
        Payments
    }
}
