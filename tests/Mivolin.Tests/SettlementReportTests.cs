/*
 * Runs settlement and reconciliation reports end to end against the integration server fixture,
 * and checks report request paths and status text in isolation. Each test starts on a freshly
 * paired terminal. Purchases go through the start-transaction manager, and the test waits for the
 * server to mark each one complete before settling or reporting. This way the counts and totals
 * reflect only the current business day.
 */
using System;
using System.Net;
using System.Threading;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.Utilities;
using Xunit;

namespace Mivolin.Tests
{
    public class SettlementReportTests : IClassFixture<IntegServerFixture>
    {
        private readonly IntegServerFixture _fixture;
        /// <summary>
        /// Formatted once from the local clock, in the yyyyMMdd form used for business days and
        /// report dates.
        /// </summary>
        private static readonly string Today = DateTime.Now.ToString("yyyyMMdd");

        public SettlementReportTests(IntegServerFixture fixture)
        {
            _fixture = fixture;
            // xUnit builds a new instance for each test, so the terminal is paired again before
            // every test.
            new TerminalAdapter().Pair();
        }

        private string Purchase(long amount)
        {
            var config = IoC.Resolve<IMivolinConfigurationProvider>();
            var request = new StandardTransactionRequest(StartRequestType.Purchase, amount, 0, null);
            IoC.Resolve<IStartTransactionRequestManager>().ProcessRequest(request);
            // Polls the transaction resource with the terminal key every 20 ms until the body
            // contains COMPLETE, so the purchase has finished before settlement or a report reads
            // it.
            var url = string.Format("{0}transactions/{1}?key={2}", config.FullMivolinIntegrationServerUrl, request.Transaction.ID, config.TerminalKey);
            using (var web = new WebClient())
                while (!web.DownloadString(url).Contains("COMPLETE")) Thread.Sleep(20);
            return request.Transaction.ID;
        }

        [Fact]
        public void SettlementNamesTheCountAndTotalOfTheDay()
        {
            var adapter = new TerminalAdapter();
            // Settling first empties the day, so the later settlement counts only the two
            // purchases: 1000 + 250 cents = 1250, shown as $12.50.
            adapter.ManualSettlement();
            Purchase(1000);
            Purchase(250);
            var result = adapter.ManualSettlement();
            Assert.False(result.ErrorOccurred());
            Assert.Equal(Today, result.GetCurrentTerminalBusinessDay());
            Assert.Equal("SETTLED", result.GetResult());
            Assert.Equal("Settled 2 transactions totalling $12.50", result.GetMessage());
            Assert.Equal(IntegServerFixture.TID, result.GetTerminalID());
        }

        [Fact]
        public void ReportsListTheDaysTransactionsAndAnEmptyDayIsNoError()
        {
            var adapter = new TerminalAdapter();
            var id = Purchase(1234);
            var detail = adapter.ReconciliationReport(ReconciliationReportName.Detail, Today, "csv");
            Assert.Equal("Successful", detail.GetStatus());
            // Amounts are in cents, so 1234 appears as 12.34 in the CSV row.
            Assert.Contains(id + ",purchase,12.34,APPROVED", detail.GetText());
            Assert.Equal("Detail", detail.GetName());

            // A past day with no purchases yields a report with no error and no purchase rows.
            var empty = adapter.ReconciliationReport(ReconciliationReportName.Summary, "20200101", "txt");
            Assert.False(empty.ErrorOccurred());
            Assert.DoesNotContain("purchase", empty.GetText());

            // With a wrong terminal key the server rejects requests. The report status then starts
            // with "Error (" and settlement reports an error.
            IoC.Resolve<IMivolinConfigurationProvider>().TerminalKey = "wrong";
            Assert.StartsWith("Error (", adapter.ReconciliationReport(ReconciliationReportName.Claims, Today, "txt").GetStatus());
            Assert.True(adapter.ManualSettlement().ErrorOccurred());
        }

        /// <summary>
        /// Summary and detail share one path: the date, the format as the extension and a
        /// reportType query. Claims and payments each have their own path and leave the format out.
        /// </summary>
        [Theory]
        [InlineData(ReconciliationReportName.Summary, "reconciliationReports/20240101.txt?reportType=summary")]
        [InlineData(ReconciliationReportName.Detail, "reconciliationReports/20240101.txt?reportType=detail")]
        [InlineData(ReconciliationReportName.Claims, "healthpoint/reports/claims/20240101?")]
        [InlineData(ReconciliationReportName.Payments, "healthpoint/reports/payments/20240101?")]
        public void EachReportKindHasItsPath(ReconciliationReportName kind, string path)
        {
            Assert.Equal(path, new ReconciliationReportRequest.Builder().SetReportType(kind).SetDate("20240101").SetFormat("txt").Build().GetRequestPath());
        }

        [Fact]
        public void TheBuilderNeedsADateAndAFormat()
        {
            // Building without a date, or without a format, throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new ReconciliationReportRequest.Builder().SetFormat("txt").Build());
            Assert.Throws<ArgumentException>(() => new ReconciliationReportRequest.Builder().SetDate("20240101").Build());
        }

        [Fact]
        public void ReportStatusTellsSuccessFromError()
        {
            Assert.Equal("Successful", new Report("text", "20240101", "Summary", "M1", "T1").Status);
            // A report built from text is "Successful", and one built from an Error shows the
            // error's message in parentheses.
            Assert.Equal("Error (Timeout)", new Report(new Error("Timeout"), "20240101", "Summary", "M1", "T1").Status);
        }
    }
}
