/*
 * Unit tests for the integration layer that need no server. Each request manager is driven through
 * FakeWeb, which records the one HTTP call made and then either answers it or throws a chosen
 * WebRequestException. Manager builds the manager and its matching request for a kind name, and
 * Config supplies fixed settings. The theories compare the recorded call, or the thrown
 * MivolinException's message and severity, with what is expected. Further tests cover
 * POSInformation validation, RetryQuestion's answer handling, when TelemetryFactory produces
 * telemetry, and cents-to-dollars formatting.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Xml;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;
using Xunit;

namespace Mivolin.Tests
{
    public class IntegRulesTests
    {
        /// <summary>
        /// Terminal base URL built from Config's IntegrationServerBaseURL, MerchantID and
        /// TerminalID; the expected URLs for the configured M1/T1 terminal start with it.
        /// </summary>
        private const string T = "http://host/terminals/M1/T1";

        /// <summary>
        /// Records each call as "METHOD url [body]" and answers it, or throws the given failure.
        /// </summary>
        private class FakeWeb : IWebRequestHelper, IHttpResponse
        {
            /// <summary>
            /// Holds only the most recent call because each request overwrites it, so a test reads
            /// it after a single ProcessRequest.
            /// </summary>
            public string Call;
            /// <summary>
            /// When set, every call throws it after Call is recorded, so a failing request still
            /// shows which URL it reached.
            /// </summary>
            public WebRequestException Failure;

            private IHttpResponse Answer(string method, string url, string body = null)
            {
                // A null body adds nothing, but an empty body adds a trailing space; this is why
                // the expected manual-settlement call ends in "?key=K ".
                Call = method + " " + url + (body == null ? "" : " " + body);
                if (Failure != null) throw Failure;
                // Returns itself as the response, so every successful call reads the same fixed
                // text and XML below.
                return this;
            }

            public IHttpResponse GetWebRequest(string url) { return Answer("GET", url); }
            public IHttpResponse GetWebRequestNoTimeout(string url) { return Answer("GET", url); }
            public IHttpResponse PostWebRequest(string url, string postData) { return Answer("POST", url, postData); }
            public IHttpResponse PostWebRequestNoTimeout(string url, string postData) { return Answer("POST", url, postData); }
            public IHttpResponse PostWebRequestLongTimeout(string url, string postData, NameValueCollection extraHeaders) { return Answer("POST", url, postData); }
            public IHttpResponse PostWebRequestLongTimeout(string url, string body, NameValueCollection extraHeaders, string contentType) { return Answer("POST", url, body); }
            public IHttpResponse DeleteWebRequest(string url) { return Answer("DELETE", url); }
            public string GetResponseText() { return "{}"; }
            /// <summary>
            /// Every XML response carries a result of OK.
            /// </summary>
            public XmlDocument GetResponseXml() { var document = new XmlDocument(); document.LoadXml("<r><result>OK</result></r>"); return document; }
        }

        private static ConfigProviderImpl Config()
        {
            // Only the constructor runs; the instance is discarded before the settings object is
            // built.
            new TerminalAdapter();
            return new ConfigProviderImpl { IntegrationServerBaseURL = "http://host/", AfterpayGatewayBaseURL = "http://pay/", MerchantID = "M1", TerminalID = "T1", TerminalKey = "K", PosName = "Till" };
        }

        /// <summary>
        /// Builds the manager for a kind name and sets request to what it should process. Most
        /// kinds share a plain Request around a transaction with ID X1, which is why their expected
        /// URLs contain transactions/X1.
        /// </summary>
        private static IRequestManager Manager(string kind, ConfigProviderImpl config, FakeWeb web, out Request request)
        {
            var transaction = new Transaction { ID = "X1" };
            request = new Request(transaction);
            switch (kind)
            {
                case "pair": return new PairingRequestManager(config, web);
                case "info": return new TerminalInformationRequestManager(config, web);
                case "cancel": return new CancelRequestManager(config, web);
                case "settle": return new ManualSettlementRequestManager(config, web);
                // The close request names M2 and T2, so its URL uses that terminal instead of the
                // configured M1/T1.
                case "close": request = new CloseTabRequest("R1", 500, "M2", "T2"); return new CompletionRequestManager(config, web);
                case "void": request = new VoidTabRequest("R1", "", ""); return new CompletionRequestManager(config, web);
                case "tip": request = new TipCompletionRequest("R1", 200, "", ""); return new CompletionRequestManager(config, web);
                case "input": request = new SendInputRequest(transaction, "Yes"); return new SendInputRequestManager(config, web);
                // Date and format make the file name 20240101.csv, and the Detail report type is
                // expected to be sent as lowercase detail.
                case "report": request = new ReconciliationReportRequest.Builder().SetDate("20240101").SetFormat("csv").SetReportType(ReconciliationReportName.Detail).Build(); return new ReconciliationReportRequestManager(config, web);
                // Goes to AfterpayGatewayBaseURL with a JSON body; that base URL's trailing slash
                // produces the double slash in the expected URL.
                case "refund": request = new AfterpayRefundRequest("M1", "T1", "Q1", "R1", "AP1", 100); return new AfterpayRefundRequestManager(config, web);
            }
            // Any unlisted kind, "start" in the theories, falls through to a refund of 1250 cents
            // whose transaction ID is generated rather than X1.
            request = new StandardTransactionRequest(StartRequestType.Refund, 1250, 0, null);
            // The start manager also takes a TelemetryFactory built on the real TelemetryUtils and
            // the same settings.
            return new StartTransactionRequestManager(new TelemetryFactory(config, new TelemetryUtils()), config, web);
        }

        [Theory]
        [InlineData("pair", "GET " + T + "/key?posname=Till")]
        [InlineData("info", "GET " + T + "/?key=K")]
        [InlineData("cancel", "DELETE " + T + "/transactions/X1?key=K")]
        [InlineData("input", "POST " + T + "/transactions/X1/input key=K&input=Yes")]
        [InlineData("settle", "POST " + T + "/manualSettlement?key=K ")]
        [InlineData("close", "POST http://host/terminals/M2/T2/tabs/R1 tabAmount=500&key=K")]
        [InlineData("void", "DELETE " + T + "/tabs/R1?key=K")]
        [InlineData("tip", "POST " + T + "/tips/R1 tipAmount=200&key=K")]
        [InlineData("report", "GET " + T + "/reconciliationReports/20240101.csv?reportType=detail&key=K")]
        [InlineData("refund", "POST http://pay//refund {\"requestId\":\"Q1\",\"merchantReference\":\"R1\",\"orderId\":\"AP1\",\"amountInCents\":100}")]
        [InlineData("start", "POST " + T + "/transactions key=K&transactionId={0}&type=refund&amount=1250&cashOutAmount=0&integratedReceipt=true")]
        public void EachRequestManagerCallsItsUrl(string kind, string expected)
        {
            var web = new FakeWeb();
            Request request;
            var response = Manager(kind, Config(), web, out request).ProcessRequest(request);
            Assert.False(response.ErrorOccurred);
            // The start request's generated ID replaces {0}; the other kinds' patterns have no
            // placeholder, so Replace leaves them unchanged.
            Assert.Equal(expected.Replace("{0}", request.Transaction.ID), web.Call);
        }

        [Theory]
        [InlineData("pair", 409, "Two or more systems tried to pair with this terminal at the same time. Please try again. (409).", ErrorSeverity.Fatal)]
        [InlineData("cancel", 409, "Transaction can't be cancelled (409).", ErrorSeverity.Retry)]
        [InlineData("info", 403, "The message key is invalid. (403).", ErrorSeverity.Fatal)]
        [InlineData("cancel", 403, "The terminal key is invalid. Please pair with the terminal again. (403).", ErrorSeverity.Fatal)]
        [InlineData("input", 503, "Mivolin is unavailable. Please try again later. (503).", ErrorSeverity.AskRetry)]
        [InlineData("cancel", 418, "A System Error has occurred – please contact Mivolin Support on 1300 000 000. (418).", ErrorSeverity.Fatal)]
        [InlineData("cancel", 0, "Could not connect to Mivolin. (ConnectFailure).", ErrorSeverity.Retry)]
        [InlineData("start", 0, "Could not connect to Mivolin. (ConnectFailure).", ErrorSeverity.AskRetry)]
        public void ErrorsComeFromTheRequestsMapThenTheGeneralMapAndNetworkFailuresApart(string kind, int status, string message, ErrorSeverity severity)
        {
            // Status 0 selects a connection failure with no HTTP status. Any other number is cast
            // to an HttpStatusCode, such as 409, or 418, which the test expects to fall through to
            // the general System Error message.
            var web = new FakeWeb { Failure = status == 0 ? new WebRequestException(WebExceptionStatus.ConnectFailure) : new WebRequestException((HttpStatusCode)status) };
            Request request;
            var manager = Manager(kind, Config(), web, out request);
            // The expected messages show the request's own map winning over the general one. 409
            // and 403 read differently for pair, info and cancel, and a connection failure is
            // Retry for cancel but AskRetry for start.
            var error = Assert.Throws<MivolinException>(() => manager.ProcessRequest(request)).Error;
            Assert.Equal(message, error.ErrorMessage);
            Assert.Equal(severity, error.Severity);

            // The same failing web object is reused for a tip completion, which the test expects
            // to report the failure in its response, with no result, rather than throw.
            var tip = (CompletionResponse)Manager("tip", Config(), web, out request).ProcessRequest(request);
            Assert.True(tip.ErrorOccurred);
            Assert.Null(tip.Result);
        }

        [Theory]
        [InlineData("Vendor", "Name", "1.0", null, true)]
        [InlineData("Vendor", "Name", "1.0", "", true)]
        [InlineData(null, "Name", "1.0", "Site", false)]
        [InlineData("Vendor", "", "1.0", "Site", false)]
        [InlineData("Vendor", "Name", null, "Site", false)]
        [InlineData("Vendor", "N200", "1.0", "Site", true)]
        [InlineData("Vendor", "N201", "1.0", "Site", false)]
        [InlineData("Vendor", "Name", "1.0", "N201", false)]
        public void POSInformationNeedsVendorNameAndVersionOf200CharactersAtMost(string vendor, string name, string version, string site, bool valid)
        {
            // Turns "N200" into 200 x characters and "N201" into 201, so the cases sit on either
            // side of the 200-character limit; other values, including null and empty, pass
            // through unchanged.
            Func<string, string> expand = s => s != null && s.StartsWith("N2") ? new string('x', int.Parse(s.Substring(1))) : s;
            // The cases expect vendor, name and version to be present and non-empty, while a null
            // or empty site is accepted.
            Assert.Equal(valid, new POSInformation(vendor, expand(name), version, expand(site)).Valid());
        }

        [Theory]
        [InlineData("Stop", "stopped")]
        [InlineData("Try Again", "retried")]
        [InlineData("stop", "retried")]
        [InlineData(null, "retried")]
        public void OnlyStopCallsTheStopDelegateWithTheError(string answer, string expected)
        {
            var error = new Error("Lost");
            string called = null;
            // The stop delegate receives the error and records "stopped" only if it is this same
            // Error instance; any other error would show as "wrong error".
            var question = new RetryQuestion("Retry?", error, () => called = "retried", e => called = e == error ? "stopped" : "wrong error");
            // Only the exact text "Stop" is expected to reach the stop delegate; lowercase "stop"
            // and null both take the retry delegate.
            question.CallDelegate(answer);
            Assert.Equal(expected, called);
        }

        private class FixedTelemetryUtils : ITelemetryUtils
        {
            /// <summary>
            /// Returns a fixed framework list so the telemetry text starts predictably with
            /// "Dot-NET-Frameworks=4.8".
            /// </summary>
            public List<string> GetAvailableDotNetFrameworkVersions() { return new List<string> { "4.8" }; }
            public List<string> GetAvailableDotNetFrameworkVersions(string registryPathForFrameworkVersions) { return GetAvailableDotNetFrameworkVersions(); }
        }

        [Fact]
        public void TelemetryIsSentOnceItsPeriodHasPassedAndSendingRecordsTheTime()
        {
            var config = new ConfigProviderImpl();
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var factory = new TelemetryFactory(config, new FixedTelemetryUtils());
            // Puts the last send exactly one period ago, so telemetry is due on the next request.
            config.TelemetryLastSendTimeInSeconds = now - config.TelemetryFrequencyInSeconds;

            var telemetry = factory.CreateTelemetry(new Request());
            Assert.StartsWith("Dot-NET-Frameworks=4.8; Runtime=", telemetry.ToString());
            // Creating telemetry records the send time as now, within a five-second allowance,
            // which makes the immediate second call return null.
            Assert.InRange(config.TelemetryLastSendTimeInSeconds, now, now + 5);
            Assert.Null(factory.CreateTelemetry(new Request()));

            // Sixty seconds short of a full period since the last send, so telemetry is still not
            // due.
            config.TelemetryLastSendTimeInSeconds = now - config.TelemetryFrequencyInSeconds + 60;
            Assert.Null(factory.CreateTelemetry(new Request()));
        }

        [Theory]
        [InlineData(1250, "$12.50")]
        [InlineData(0, "$0.00")]
        [InlineData(7, "$0.07")]
        [InlineData(123456, "$1234.56")]
        [InlineData(-250, "-$2.50")]
        public void CentsShowAsDollars(long cents, string dollars)
        {
            Assert.Equal(dollars, Format.ToDollars(cents));
            Assert.Equal(dollars, cents.ToDollars());
        }
    }
}
