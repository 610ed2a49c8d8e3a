/*
 * Integration tests that run the terminal adapters against a StandInServer over HTTP.
 * IntegServerFixture starts the server once per test class and points the shared IoC configuration
 * at it. Each test's constructor then pairs again so that a fresh terminal key is in place.
 * Helpers open tabs and make purchases by starting a transaction and polling its status until
 * COMPLETE. The tests then check which tab closes, voids and tips are approved or declined, and
 * how a wrong key is reported.
 */
using System;
using System.Net;
using System.Threading;
using Mivolin.Common.Utility;
using Mivolin.Integ;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Stubs;
using Xunit;

namespace Mivolin.Tests
{
    /// <summary>
    /// The stand-in server, with the settings pointing at it and the terminal paired.
    /// </summary>
    public class IntegServerFixture : IDisposable
    {
        public const string MID = "M7", TID = "T7";
        /// <summary>
        /// Started in the constructor and stopped in Dispose, so it lives as long as the test class
        /// that uses the fixture.
        /// </summary>
        public readonly StandInServer Server = new StandInServer(0);

        public IntegServerFixture()
        {
            // Started before BaseUrl is copied into the settings below.
            Server.Start();
            new TerminalAdapter();
            // The settings come from the IoC container and are shared with every adapter and
            // manager resolved later, so changes made here and in the tests are global.
            var config = IoC.Resolve<IMivolinConfigurationProvider>();
            config.IntegrationServerBaseURL = Server.BaseUrl;
            config.PairingMode = "UserBased";
            // Both the default and the current merchant and terminal IDs are set, so either lookup
            // gives M7/T7.
            config.DefaultMerchantID = config.MerchantID = MID;
            config.DefaultTerminalID = config.TerminalID = TID;
            config.PosName = "Test till";
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class IntegTests : IClassFixture<IntegServerFixture>
    {
        private const string MID = IntegServerFixture.MID, TID = IntegServerFixture.TID;
        private readonly IntegServerFixture _fixture;

        public IntegTests(IntegServerFixture fixture)
        {
            _fixture = fixture;
            // xUnit builds a new instance for each test, so pairing runs before every test and
            // replaces a key an earlier test changed, such as "wrong" or "stale".
            new TerminalAdapter().Pair();
        }

        private static IMivolinConfigurationProvider Config
        {
            get { return IoC.Resolve<IMivolinConfigurationProvider>(); }
        }

        /// <summary>
        /// Starts the transaction on the stand-in and polls it until complete; returns its id.
        /// </summary>
        private string Complete(TransactionRequest request)
        {
            IoC.Resolve<IStartTransactionRequestManager>().ProcessRequest(request);
            // Polls the status URL with the current terminal key; 20 tries 50 ms apart give the
            // transaction about a second to complete before TimeoutException.
            var url = string.Format("{0}terminals/{1}/{2}/transactions/{3}?key={4}", _fixture.Server.BaseUrl, MID, TID, request.Transaction.ID, Config.TerminalKey);
            using (var web = new WebClient())
                for (var i = 0; i < 20; i++)
                {
                    // The returned transaction ID is what later tab and tip calls use as their
                    // reference.
                    if (web.DownloadString(url).Contains("<status>COMPLETE</status>")) return request.Transaction.ID;
                    Thread.Sleep(50);
                }
            throw new TimeoutException();
        }

        private string OpenTab(long limit)
        {
            return Complete(new OpenTabTransactionRequest(limit, new POSInformation("Vendor", "Till", "1.0")));
        }

        private string Purchase(long amount)
        {
            return Complete(new StandardTransactionRequest(StartRequestType.Purchase, amount, 0, null));
        }

        [Fact]
        public void PairingSavesTheKeyAndTerminalInformationGivesTheName()
        {
            Config.TerminalKey = "stale";
            var adapter = new TerminalAdapter();
            adapter.Pair();
            Assert.NotEqual("stale", Config.TerminalKey);
            // GetTerminalInformation is expected to return the server's name for the paired
            // terminal ID.
            Assert.Equal("Stand-in terminal " + TID, adapter.GetTerminalInformation());
        }

        [Fact]
        public void ClosingATabWithinItsLimitIsApprovedOnceAndBeyondItDeclined()
        {
            var tabs = new TerminalAdapterTabCompletion();
            var tab = OpenTab(5000);
            // With a 5000-cent limit, 5001 is declined without using up the tab and 5000 is
            // approved; any later close is then declined because the tab is already closed.
            Assert.Equal("DECLINED", tabs.CloseTab(tab, 5001).GetResult());
            Assert.Equal("APPROVED", tabs.CloseTab(tab, 5000).GetResult());
            Assert.Equal("DECLINED", tabs.CloseTab(tab, 100).GetResult());
            // The MidTid variant names the terminal explicitly and closes a separate 2000-cent tab
            // for 1500.
            Assert.Equal("APPROVED", tabs.CloseTabMidTid(MID, TID, OpenTab(2000), 1500).GetResult());
        }

        [Fact]
        public void VoidingAnOpenTabIsApprovedAndItCannotBeClosedAfterwards()
        {
            var tabs = new TerminalAdapterTabCompletion();
            var tab = OpenTab(3000);
            Assert.Equal("APPROVED", tabs.VoidTab(tab).GetResult());
            // A voided tab can no longer be closed, even for an amount within its limit.
            Assert.Equal("DECLINED", tabs.CloseTab(tab, 100).GetResult());
            Assert.Equal("APPROVED", tabs.VoidTabMidTid(MID, TID, OpenTab(3000)).GetResult());
        }

        [Fact]
        public void TippingAPurchaseIsApprovedOnce()
        {
            var tipping = new TerminalAdapterTipping();
            var purchase = Purchase(2500);
            var result = tipping.CompleteTip(purchase, 300);
            Assert.False(result.ErrorOccurred());
            Assert.Equal("APPROVED", result.GetResult());
            // A second tip on the same purchase is declined, and the last check expects a tab
            // reference to be rejected for tipping.
            Assert.Equal("DECLINED", tipping.CompleteTip(purchase, 300).GetResult());
            Assert.Equal("APPROVED", tipping.CompleteTipMidTid(Purchase(1000), 100, MID, TID).GetResult());
            Assert.Equal("DECLINED", tipping.CompleteTip(OpenTab(1000), 100).GetResult());
        }

        [Theory]
        [InlineData("close")]
        [InlineData("void")]
        [InlineData("tip")]
        public void AnUnknownReferenceIsDeclinedAndAWrongKeyGivesTheErrorInTheResult(string kind)
        {
            Func<ITabCompletionResult> tab = null;
            Func<ITipCompletionResult> tip = null;
            if (kind == "close") tab = () => new TerminalAdapterTabCompletion().CloseTabMidTid(MID, TID, "never-given", 100);
            if (kind == "void") tab = () => new TerminalAdapterTabCompletion().VoidTab("never-given");
            if (kind == "tip") tip = () => new TerminalAdapterTipping().CompleteTip("never-given", 100);

            // A reference the server never issued is expected to come back as a DECLINED result,
            // not as an error.
            Assert.Equal("DECLINED", tab != null ? tab().GetResult() : tip().GetResult());

            // With a wrong key, the completion calls report a 403 inside the result object, while
            // GetTerminalInformation throws; the next test's constructor pairs again.
            Config.TerminalKey = "wrong";
            var error = tab != null ? tab().GetError() : tip().GetError();
            Assert.Contains("(403)", error.GetErrorMessage());
            Assert.Throws<MivolinException>(() => new TerminalAdapter().GetTerminalInformation());
        }
    }
}
