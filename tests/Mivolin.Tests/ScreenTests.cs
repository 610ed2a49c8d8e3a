/*
 * End-to-end tests of the transaction screen and its presenter against the StandInServer shared
 * through IntegServerFixture. Screen runs TerminalAdapter on an STA thread and reads the main
 * form's labels from a timer once the form is visible, while the test thread pushes the server's
 * transaction to COMPLETE. Reported collects the request's background events into _reports.
 * Presenter instead drives the container's presenter with a recording View on a thread running a
 * message loop, feeding it steps in order. The last tests check the start request each kind sends,
 * the saved last-transaction settings, and the continue message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Mivolin.Common.Utility;
using Mivolin.Integ;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;
using Mivolin.Integ.Presenters;
using Mivolin.Integ.UI;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Mivolin.Tests
{
    /// <summary>
    /// The transaction screen against the stand-in: each kind through TerminalAdapter, then the
    /// presenter's rules with a recording view, and the requests it starts.
    /// </summary>
    public class ScreenTests : IClassFixture<IntegServerFixture>, IDisposable
    {
        private readonly IntegServerFixture _fixture;
        /// <summary>
        /// A fresh temporary file per test, deleted in Dispose; the constructor names it in
        /// MIVOLIN_PRINTER_OUT, and the Printed assertions expect POS receipt printing to end up
        /// here.
        /// </summary>
        private readonly string _printed = Path.GetTempFileName();
        /// <summary>
        /// Filled by Reported's handlers in the order the events arrive.
        /// </summary>
        private readonly List<string> _reports = new List<string>();

        public ScreenTests(IntegServerFixture fixture)
        {
            _fixture = fixture;
            var adapter = new TerminalAdapter();
            // Resets settings an earlier test in the class may have changed, such as a base URL
            // pointed at an unreachable port or the printer type, before pairing.
            Config.IntegrationServerBaseURL = fixture.Server.BaseUrl;
            Config.AfterpayEnabled = false;
            Config.PrinterType = "POS";
            adapter.Pair();
            // Set after pairing and cleared in Dispose, so each test prints into its own file.
            Environment.SetEnvironmentVariable("MIVOLIN_PRINTER_OUT", _printed);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MIVOLIN_PRINTER_OUT", null);
            File.Delete(_printed);
        }

        private static IMivolinConfigurationProvider Config
        {
            get { return IoC.Resolve<IMivolinConfigurationProvider>(); }
        }

        private int Printed
        {
            // Counts occurrences of the terminal name in the printed output; the tests expect one
            // per printed receipt.
            get { return Regex.Matches(File.ReadAllText(_printed), "Stand-in terminal").Count; }
        }

        /// <summary>
        /// Runs the action and returns true, so an action can end a step condition joined with
        /// &amp;&amp;.
        /// </summary>
        private static bool Do(Action action)
        {
            action();
            return true;
        }

        /// <summary>
        /// Builds one request per kind name. Both Healthpoint kinds claim 2 items totalling 4500
        /// cents for provider P1, and any kind not listed that is not "hpclaim" gives the
        /// cancellation with ref tag R9.
        /// </summary>
        private static TransactionRequest Request(string kind)
        {
            switch (kind)
            {
                case "purchase": return new StandardTransactionRequest(StartRequestType.Purchase, 1250, 500, null);
                case "refund": return new StandardTransactionRequest(StartRequestType.Refund, 1250, 0, null);
                case "opentab": return new OpenTabTransactionRequest(5000, null);
                case "easyclaim": return new EasyclaimTransactionRequest(EasyclaimTransactionRequest.PART_PAID, "<c a='1'/>", false, null);
                case "continue": return new ContinueLastTransactionRequest(null);
            }
            var claim = new ServiceProviderInformation("GP", "P1");
            return kind == "hpclaim"
                ? new HealthpointTransactionRequest.ClaimBuilder().SetServiceProviderInformation(claim).SetClaimDetails(new ClaimDetails(2, 4500)).SetPayload("<i/>").Build()
                : new HealthpointTransactionRequest.CancelBuilder().SetRefTag("R9").SetServiceProviderInformation(claim).SetClaimDetails(new ClaimDetails(2, 4500)).SetPayload("<i/>").Build();
        }

        private TransactionRequest Reported(TransactionRequest request)
        {
            var reports = request.BackgroundWorkerToReportEventsTo;
            reports.StartTransactionOccurred += sender => _reports.Add("Started");
            // Keeps only the receipt's second line, such as MERCHANT COPY or CUSTOMER COPY.
            reports.ReceiptReady += receipt => _reports.Add("Receipt " + receipt.GetText().Split('\n')[1]);
            reports.ErrorOccurred += error => _reports.Add("Error " + error.GetErrorMessage());
            reports.TransactionCompleted += transaction => _reports.Add("Completed " + transaction.Result);
            return request;
        }

        /// <summary>
        /// Moves the stand-in's transaction on until its status holds the text: its terminal takes a
        /// step on every status request, whoever sends it.
        /// </summary>
        private void Advance(string id, string until)
        {
            // Uses the current terminal key, so it must run after the constructor has paired.
            var url = string.Format("{0}terminals/{1}/{2}/transactions/{3}?key={4}", _fixture.Server.BaseUrl, IntegServerFixture.MID, IntegServerFixture.TID, id, Config.TerminalKey);
            using (var web = new WebClient())
                for (var i = 0; i < 100; i++)
                {
                    try
                    {
                        // Errors from the server are ignored and polling continues; 100 tries 50
                        // ms apart allow about five seconds before a TimeoutException naming the
                        // awaited text.
                        if (web.DownloadString(url).Contains(until)) return;
                    }
                    catch (WebException)
                    {
                    }
                    Thread.Sleep(50);
                }
            throw new TimeoutException(until);
        }

        /// <summary>
        /// Runs the body on a new STA thread. Mono Windows Forms posts every BackgroundWorker completion
        /// to one control, made on the first thread that made a control; for the body it is one made
        /// on this thread.
        /// </summary>
        private static Thread StaThread(ThreadStart body)
        {
            var thread = new Thread(() =>
            {
                // Reads the private static field through reflection; if the field is absent, posts
                // is null and the swap below is skipped.
                var posts = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
                var control = new Control();
                // Creates the control's handle on this thread, so completions posted to it are
                // handled here.
                control.CreateControl();
                var before = posts?.GetValue(null);
                posts?.SetValue(null, control);
                try
                {
                    body();
                }
                finally
                {
                    // The earlier control is put back even if the body throws, so later threads
                    // are unaffected.
                    posts?.SetValue(null, before);
                }
            }) { IsBackground = true };
            // Windows Forms needs STA; as a background thread it cannot keep the test process
            // alive if a screen never closes.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Shows the screen through TerminalAdapter on its own thread, with the terminal hurried so
        /// that the screen's first status reading completes the transaction. Shown is what the screen
        /// first showed: type, amount label, amount, cash out, total and message, "-" where hidden.
        /// </summary>
        private Transaction Screen(string id, Func<TerminalAdapter, Transaction> start, out string shown)
        {
            string seen = null;
            Transaction transaction = null;
            var thread = StaThread(() =>
            {
                // The timer ticks only while a message loop runs on this thread, that is while the
                // screen is showing inside start.
                var timer = new Timer { Interval = 40 };
                timer.Tick += delegate
                {
                    var form = Application.OpenForms.OfType<TerminalAdapterMainForm>().FirstOrDefault();
                    // Captures only the first reading of a visible form; every later tick returns
                    // at once.
                    if (seen != null || form == null || !form.Visible) return;
                    var labels = new[] { "_lblTransactionType", "_lblAmount", "_lblAmountAmount", "_lblCashoutAmount", "_lblTotalAmount", "_lblCurrentMessage" };
                    // Joins the six labels with |, writing - for hidden ones. For the purchase
                    // case this gives Purchase|Amount|$12.50|$5.00|$17.50|…, where the total is
                    // 1250 plus 500 cents.
                    seen = string.Join("|", labels.Select(name => form.Controls.Find(name, true)[0]).Select(label => label.Visible ? label.Text : "-"));
                };
                timer.Start();
                transaction = start(new TerminalAdapter());
                timer.Dispose();
            });
            // Runs on the test thread while the screen waits, moving the server's transaction
            // until it completes so the screen can close.
            Advance(id, "<status>COMPLETE</status>");
            // Allows twenty seconds for the screen to close; seen and transaction are read only
            // after the join.
            Assert.True(thread.Join(20000), "The screen did not close");
            shown = seen;
            return transaction;
        }

        private Transaction Screen(TransactionRequest request, out string shown)
        {
            // Attaches the event recorders before the adapter starts the request.
            return Screen(request.Transaction.ID, adapter => adapter.StartTransaction(Reported(request)), out shown);
        }

        [Theory]
        [InlineData("purchase", "POS", "Purchase|Amount|$12.50|$5.00|$17.50|Purchase started - Amount: $12.50, Cashout: $5.00")]
        [InlineData("refund", "TERMINAL", "Refund|Amount|$12.50|-|$12.50|Refund started - Amount: $12.50")]
        public void APurchaseOrRefundShowsItsAmountsAndHandsOnReceiptsUnlessTheTerminalPrintsThem(string kind, string printer, string expected)
        {
            // With TERMINAL, the test expects no receipts to be passed on or printed at the POS;
            // with POS, it expects the merchant copy and then the customer copy.
            Config.PrinterType = printer;
            string shown;
            var transaction = Screen(Request(kind), out shown);
            Assert.Equal(expected, shown);
            var receipts = printer == "POS" ? new[] { "Receipt MERCHANT COPY", "Receipt CUSTOMER COPY" } : new string[0];
            // Events are expected in order: started, any receipts, then completion.
            Assert.Equal(new[] { "Started" }.Concat(receipts).Concat(new[] { "Completed APPROVED" }), _reports);
            Assert.Equal(receipts.Length, transaction.Receipts.Count);
            Assert.Equal(receipts.Length, Printed);
        }

        [Fact]
        public void AnOpenTabShowsItsLimitAndGivesAReferenceThatClosesTheTab()
        {
            string shown;
            var transaction = Screen(Request("opentab"), out shown);
            Assert.Equal("Open Tab|Tab Limit|$50.00|-|-|Open tab started - Tab limit: $50.00", shown);
            Assert.Equal("APPROVED", transaction.Result);
            // The tab reference from the completed open-tab transaction closes the tab for 4000,
            // within its 5000-cent limit.
            Assert.Equal("APPROVED", new TerminalAdapterTabCompletion().CloseTab(transaction.TipCompletionReference, 4000).GetResult());
        }

        [Theory]
        [InlineData("easyclaim", "Medicare Easyclaim")]
        [InlineData("hpclaim", "Healthpoint")]
        [InlineData("hpcancel", "Healthpoint")]
        public void EasyclaimAndHealthpointHideTheAmountsAndComplete(string kind, string description)
        {
            string shown;
            var transaction = Screen(Request(kind), out shown);
            // All four amount labels are expected to be hidden for these kinds.
            Assert.Equal(description + "|-|-|-|-|" + description + " request started", shown);
            Assert.Equal("APPROVED", transaction.Result);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("Card read failed")]
        public void ContinuingTheLastTransactionFinishesItOrReportsItsSavedError(string error)
        {
            var purchase = new StandardTransactionRequest(StartRequestType.Purchase, 1234, 100, null);
            // Starts the purchase directly, without the screen, so that ContinueLastTransaction
            // finds it saved as the last transaction.
            IoC.Resolve<IStartTransactionRequestManager>().ProcessRequest(purchase);
            // A saved error is expected to be reported with the last transaction's ID instead of
            // the transaction being continued.
            if (error != null) Config.LastTransactionError = error;
            string shown;
            var transaction = Screen(purchase.Transaction.ID, adapter => adapter.ContinueLastTransaction(null), out shown);
            if (error != null)
            {
                Assert.Equal(error, transaction.Error.ErrorMessage);
                Assert.Equal(purchase.Transaction.ID, transaction.Error.TransactionID);
                Assert.Null(transaction.Result);
                return;
            }
            // 1234 cents plus 100 cents cash out gives the $13.34 total.
            Assert.Equal("Purchase|Amount|$12.34|$1.00|$13.34|Continuing last Purchase transaction - Amount: $12.34, Cashout: $1.00", shown);
            Assert.Equal(purchase.Transaction.ID + " APPROVED", transaction.ID + " " + transaction.Result);
        }

        /// <summary>
        /// Records the presenter's calls, marking any made off the thread the view was made on.
        /// </summary>
        private class View : ITerminalAdapterView
        {
            public readonly List<string> Calls = new List<string>();
            public Error Error;
            /// <summary>
            /// The thread that constructed the view; Presenter builds it on the STA thread.
            /// </summary>
            private readonly Thread _thread = Thread.CurrentThread;

            private void Add(string call)
            {
                // Off-thread calls get a suffix, so any presenter call made from a worker thread
                // breaks the exact call lists the tests expect.
                Calls.Add(Thread.CurrentThread == _thread ? call : call + " (off the UI thread)");
            }

            public bool Has(string call)
            {
                return Calls.Contains(call);
            }

            public TransactionRequest TransactionRequest { set { } }
            public Transaction Transaction { get { return null; } }
            public string PreviousMessages { set { Add("Previous: " + value); } }
            public void DisplayQuestion(IQuestion question) { Add("Question: " + question.GetText()); }
            public void ErrorOccurred(Error error) { Error = error; Add("Error: " + error.ErrorMessage); }
            /// <summary>
            /// Records the receipt's second line and whether the receipt needs a signature.
            /// </summary>
            public void NewReceiptReady(Receipt receipt) { Add("Receipt: " + receipt.GetText().Split('\n')[1] + (receipt.SignatureRequired ? ", signature" : "")); }
            public void TransactionComplete(Transaction transaction) { Add("Complete: " + transaction.Result); }
            public void DisplayStatus(string statusMessage) { Add("Status: " + statusMessage); }
            public void RemoveQuestion() { Add("RemoveQuestion"); }
            public void CancelFinished() { Add("CancelFinished"); }
            public void CancelButtonEnabled() { Add("CancelEnabled"); }
        }

        /// <summary>
        /// The container's presenter for a recording view, on a thread with a message loop; each
        /// step is tried on every tick until it returns true, then the next.
        /// </summary>
        private static View Presenter(params Func<ITerminalAdapterPresenter, View, bool>[] steps)
        {
            View view = null;
            var step = 0;
            var thread = StaThread(() =>
            {
                // Installed before the presenter is resolved, so anything that captures the
                // current context on this thread gets one that posts to this message loop.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                view = new View();
                var presenter = IoC.ResolvePresenter<ITerminalAdapterPresenter>(view);
                var loop = new Form();
                var timer = new Timer { Interval = 40 };
                timer.Tick += delegate
                {
                    while (step < steps.Length && steps[step](presenter, view)) step++;
                    // Closing the form ends Application.Run and lets the thread finish.
                    if (step == steps.Length) loop.Close();
                };
                timer.Start();
                Application.Run(loop);
                timer.Dispose();
            });
            // On timeout the message names the step that never returned true and the calls
            // recorded so far.
            Assert.True(thread.Join(15000), "Step " + step + " not done: " + string.Join(", ", view.Calls));
            return view;
        }

        [Fact]
        public void TheTerminalsQuestionIsAnsweredYesAndEachReceiptIsHandedOnAndPrintedOnce()
        {
            var request = new StandardTransactionRequest(StartRequestType.Purchase, 1599, 0, null);
            IoC.Resolve<IStartTransactionRequestManager>().ProcessRequest(request);
            // Moves the server's transaction until it asks a question, before the presenter
            // starts.
            Advance(request.Transaction.ID, "<question>");
            // Steps: start the transaction, answer Yes once the signature question shows, then
            // after completion send No, which is expected to be refused with 410 because the
            // transaction is over.
            var view = Presenter(
                (presenter, v) => Do(() => presenter.StartTransactionOperation(request)),
                (presenter, v) => v.Has("Question: Signature OK?") && Do(presenter.AutomaticallyAnswerYes),
                (presenter, v) => v.Has("Complete: APPROVED") && Do(() => presenter.AnswerQuestion("No")),
                (presenter, v) => v.Has("Status: Couldn't send input - transaction invalid (410)."));
            const string started = "Purchase started - Amount: $15.99, Cashout: $0.00";
            Assert.Equal(new[]
            {
                "Status: " + started, "CancelEnabled", "Previous: " + started, "Status: Signature OK?", "Question: Signature OK?",
                "Receipt: MERCHANT COPY, signature", "RemoveQuestion", "Previous: Signature OK?" + Environment.NewLine + started, "Status: Approved",
                "Receipt: MERCHANT COPY", "Receipt: CUSTOMER COPY", "Complete: APPROVED", "Status: Couldn't send input - transaction invalid (410)."
            }, view.Calls);
            // Three printed receipts: the merchant copy needing a signature, then the merchant and
            // customer copies.
            Assert.Equal(3, Printed);
        }

        [Theory]
        [InlineData(null, "Error: The MID, TID and Terminal Key are not configured. Please run the Configuration process.")]
        [InlineData("Stop", "Error: Could not connect to Mivolin. (ConnectFailure).")]
        [InlineData("Try Again", "CancelEnabled")]
        public void AFailedStartIsReportedAsNotStartedOrAskedAboutAndTriedAgain(string answer, string last)
        {
            const string question = "Question: Could not connect to Mivolin. (ConnectFailure).";
            // A blank key is expected to make the start fail with the not-configured error and no
            // question; otherwise an unreachable port gives the connection question.
            if (answer == null) Config.TerminalKey = "";
            else Config.IntegrationServerBaseURL = "http://127.0.0.1:1/";
            var request = Request("refund");
            var view = Presenter(
                (presenter, v) => Do(() => presenter.StartTransactionOperation(request)),
                (presenter, v) => answer == null || v.Has(question) && Do(() =>
                {
                    // The base URL is restored before answering, so Try Again reaches the server
                    // and the transaction starts, ending in CancelEnabled.
                    Config.IntegrationServerBaseURL = _fixture.Server.BaseUrl;
                    presenter.AnswerQuestion(answer);
                }),
                (presenter, v) => v.Has(last));
            Assert.Equal(new[] { "Status: Refund started - Amount: $12.50", answer == null ? null : question, last }.Where(call => call != null), view.Calls);
            // The reported error must say no transaction started; after Try Again no error is
            // recorded, so View.Error stays unset.
            if (answer != "Try Again") Assert.False(view.Error.TransactionStarted);
        }

        [Theory]
        [InlineData(false, "Previous: Purchase started - Amount: $8.00, Cashout: $0.00|Status: Cancelled|Complete: CANCELLED")]
        [InlineData(true, "Status: Transaction can't be cancelled (409).|CancelFinished")]
        public void CancelEndsTheTransactionCancelledOrWhenRefusedSaysWhyAndCanBePressedAgain(bool complete, string then)
        {
            var request = new StandardTransactionRequest(StartRequestType.Purchase, 800, 0, null);
            IoC.Resolve<IStartTransactionRequestManager>().ProcessRequest(request);
            // When the transaction has already completed, the cancel is expected to be refused
            // with 409 and the button freed for another press.
            if (complete) Advance(request.Transaction.ID, "<status>COMPLETE</status>");
            // The expected calls are the start status, CancelEnabled, then the case's
            // pipe-separated calls; the last of these ends the presenter.
            var calls = new[] { "Status: Purchase started - Amount: $8.00, Cashout: $0.00", "CancelEnabled" }.Concat(then.Split('|')).ToArray();
            var view = Presenter(
                (presenter, v) => Do(() => presenter.StartTransactionOperation(request)),
                (presenter, v) => v.Has("CancelEnabled") && Do(presenter.AttemptCancel),
                (presenter, v) => v.Has(calls.Last()));
            Assert.Equal(calls, view.Calls);
        }

        /// <summary>
        /// Records the one start request sent.
        /// </summary>
        private class Web : IWebRequestHelper
        {
            public string Sent;
            /// <summary>
            /// Only this overload is expected to be called; every other member throws
            /// NotSupportedException, which fails the test.
            /// </summary>
            public IHttpResponse PostWebRequestLongTimeout(string url, string postData, NameValueCollection extraHeaders) { Sent = url + " " + postData; return null; }
            public IHttpResponse GetWebRequest(string url) { throw new NotSupportedException(); }
            public IHttpResponse GetWebRequestNoTimeout(string url) { throw new NotSupportedException(); }
            public IHttpResponse PostWebRequest(string url, string postData) { throw new NotSupportedException(); }
            public IHttpResponse PostWebRequestNoTimeout(string url, string postData) { throw new NotSupportedException(); }
            public IHttpResponse PostWebRequestLongTimeout(string url, string body, NameValueCollection extraHeaders, string contentType) { throw new NotSupportedException(); }
            public IHttpResponse DeleteWebRequest(string url) { throw new NotSupportedException(); }
        }

        [Theory]
        [InlineData("purchase", "transactions", "type=purchase&amount=1250&cashOutAmount=500&integratedReceipt=true", "*|1250|500|Purchase")]
        [InlineData("refund", "transactions", "type=refund&amount=1250&cashOutAmount=0&integratedReceipt=true", "*|1250|0|Refund")]
        [InlineData("opentab", "transactions", "type=openTab&tabLimit=5000&integratedReceipt=true&returnExtraDataOnCompletion=true", "*|5000|7|OpenTab")]
        [InlineData("easyclaim", "easyclaim", "type=partpaid&rightsAssigned=false&payload=%3Cc%20a%3D%271%27%2F%3E", "X|6|7|Refund")]
        [InlineData("hpclaim", "healthpoint/claims", "providerId=P1&serviceType=GP&claimItemsCount=2&totalClaimAmount=4500&xmlClaimItems=%3Ci%2F%3E", "X|6|7|Refund")]
        [InlineData("hpcancel", "healthpoint/cancellations", "providerId=P1&serviceType=GP&claimItemsCount=2&totalClaimAmount=4500&xmlClaimItems=%3Ci%2F%3E&refTag=R9", "X|6|7|Refund")]
        [InlineData("continue", "transactions", "", "X|6|7|Refund")]
        public void EachKindStartsAtItsUrlWithItsParametersAndPurchasesRefundsAndTabsAreSavedAsTheLast(string kind, string path, string parameters, string saved)
        {
            // Preset last-transaction settings show which kinds overwrite them. Purchase, refund
            // and open tab save the new ID, amount and type, with the open tab keeping cash out 7;
            // Easyclaim, Healthpoint and continue leave X|6|7|Refund.
            Config.LastTransactionID = "X";
            Config.LastTransactionAmount = "6";
            Config.LastTransactionCashoutAmount = "7";
            Config.LastTransactionType = "Refund";
            Config.LastTransactionError = "Earlier error";
            var web = new Web();
            var request = Request(kind);
            new StartTransactionRequestManager(IoC.Resolve<ITelemetryFactory>(), Config, web).ProcessRequest(request);
            var id = request.Transaction.ID;
            // The body is the key, the new transaction ID and the kind's parameters; for continue
            // the empty parameters leave a trailing &.
            Assert.Equal(string.Format("{0}{1} key={2}&transactionId={3}&{4}", Config.FullMivolinIntegrationServerUrl, path, Config.TerminalKey, id, parameters), web.Sent);
            Assert.Equal(saved.Replace("*", id), string.Join("|", Config.LastTransactionID, Config.LastTransactionAmount, Config.LastTransactionCashoutAmount, Config.LastTransactionType));
            // Every kind clears the saved error.
            Assert.Equal("", Config.LastTransactionError);
        }

        [Theory]
        [InlineData(StartRequestType.Purchase, null, "Continuing last Purchase transaction - Amount: $12.34, Cashout: $1.00")]
        [InlineData(StartRequestType.Refund, null, "Continuing last Refund transaction - Amount: $12.34")]
        [InlineData(StartRequestType.OpenTab, null, "Continuing last OpenTab transaction - Tab limit: $12.34")]
        [InlineData(StartRequestType.BulkBill, null, "Unknown request started")]
        [InlineData(StartRequestType.Purchase, "Declined", "Error continuing last transaction: Declined")]
        public void ContinuingTheLastTransactionSaysWhatItContinuesOrItsError(StartRequestType type, string error, string message)
        {
            // 1234 and 100 cents show as $12.34 and $1.00; refunds omit cash out, and open tabs
            // call the amount a tab limit.
            var request = new ContinueLastTransactionRequest(null) { StartTransactionType = type, LastTransactionAmount = 1234, LastTransactionCashOutAmount = 100 };
            if (error != null) request.LastTransactionError = new Error(error);
            // BulkBill has no continue wording, and a saved error replaces the description.
            Assert.Equal(message, request.CustomMessage);
        }
    }
}
