using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mivolin.Common.Utility;
using Mivolin.Integ;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.UI;
using Xunit;
using static Mivolin.Integ.Domain.RequestManagers.StartRequestType;
using Step = System.Func<Mivolin.Integ.UI.TerminalAdapterMainForm, bool>;
using Timer = System.Windows.Forms.Timer;

namespace Mivolin.Tests
{
    /// <summary>
    /// The screen as TerminalAdapter starts it, driven from a timer on its thread, with the stand-in.
    /// </summary>
    public class AfterpayTests : IClassFixture<IntegServerFixture>
    {
        private static int _lastCode = 10000000;
        private readonly IntegServerFixture _fixture;
        /// <summary>
        /// Filled by the event handlers that Screen attaches. xUnit builds a new instance for each
        /// test, so every test starts with an empty queue.
        /// </summary>
        private readonly ConcurrentQueue<string> _reports = new ConcurrentQueue<string>();

        public AfterpayTests(IntegServerFixture fixture)
        {
            _fixture = fixture;
            Config.IntegrationServerBaseURL = fixture.Server.BaseUrl;
            Config.AfterpayGatewayBaseURL = fixture.Server.AfterpayUrl;
            Config.PrinterType = "POS";
            new TerminalAdapter().Pair();
        }

        /// <summary>
        /// Resolved from IoC on every use, so a change made by one test stays in place for later
        /// tests unless it is undone. That is why WithAfterpay and the failure tests restore values
        /// in finally blocks.
        /// </summary>
        private static IMivolinConfigurationProvider Config
        {
            get { return IoC.Resolve<IMivolinConfigurationProvider>(); }
        }

        private static string NewCode()
        {
            return (++_lastCode).ToString();
        }

        /// <summary>
        /// Afterpay is switched off again even when the test throws, so a failing test cannot leave
        /// it on for the next one.
        /// </summary>
        private static void WithAfterpay(bool enabled, Action test)
        {
            Config.AfterpayEnabled = enabled;
            try { test(); }
            finally { Config.AfterpayEnabled = false; }
        }

        /// <summary>
        /// Mono Windows Forms posts every BackgroundWorker completion to one control, made by the
        /// first thread that made a control; the screens run on this thread with a control of its own.
        /// </summary>
        private static readonly BlockingCollection<Action> UiThreadJobs = StartUiThread();

        /// <summary>
        /// Creates one background thread that runs queued jobs one at a time, for as long as the
        /// process lives, so concurrent Screen calls wait their turn. GetField gives null when the
        /// private invoke_control field does not exist; the jobs then run without setting it.
        /// </summary>
        private static BlockingCollection<Action> StartUiThread()
        {
            var jobs = new BlockingCollection<Action>();
            var posts = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
            var thread = new Thread(() =>
            {
                var control = new Control();
                // Creating the handle here makes this thread the control's owner, so anything
                // posted to the control runs on this thread.
                control.CreateControl();
                foreach (var job in jobs.GetConsumingEnumerable())
                {
                    // Written before every job, so a value that something else put in the static
                    // field is replaced by this thread's control again.
                    if (posts != null) posts.SetValue(null, control);
                    job();
                }
            }) { IsBackground = true };
            // The apartment state must be set before Start, or .NET throws.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return jobs;
        }

        /// <summary>
        /// Starts the screen as TerminalAdapter does; each step is tried on every tick until it is
        /// done. A screen still open after 20 s is closed.
        /// </summary>
        private Transaction Screen(TransactionRequest request, params Step[] steps)
        {
            // The handlers are attached before the screen starts, so no event is missed. Each
            // event adds one short line, and tests compare the whole sequence.
            var reports = request.BackgroundWorkerToReportEventsTo;
            reports.StartTransactionOccurred += sender => _reports.Enqueue("Started");
            reports.ReceiptReady += receipt => _reports.Enqueue("Receipt " + receipt.GetText());
            reports.ErrorOccurred += error => _reports.Enqueue("Error " + error.GetErrorMessage());
            reports.TransactionCompleted += transaction => _reports.Enqueue("Completed " + transaction.Result);
            // Both result and step are written on the UI thread and read here only after
            // closed.Wait has returned.
            Transaction result = null;
            var step = 0;
            var closed = new ManualResetEventSlim();
            // The deadline is fixed before the job is queued. The assert below also fails a screen
            // that had to be closed by force, not only one that never closed.
            var deadline = DateTime.Now.AddSeconds(20);
            UiThreadJobs.Add(() =>
            {
                // A Windows Forms timer ticks through this thread's message loop. Steps therefore
                // run only while StartTransaction is pumping messages, and on the same thread as
                // the forms they touch.
                var timer = new Timer { Interval = 40 };
                timer.Tick += delegate
                {
                    // Ticks that come before the main form is open do nothing and leave step
                    // unchanged.
                    var form = Application.OpenForms.OfType<TerminalAdapterMainForm>().FirstOrDefault();
                    if (form == null) return;
                    // OpenForms is copied to a list first, because closing a form changes
                    // Application.OpenForms while the loop runs.
                    if (DateTime.Now > deadline) foreach (var open in Application.OpenForms.Cast<Form>().ToList()) { open.Enabled = true; open.Close(); }
                    while (step < steps.Length && steps[step](form)) step++;
                };
                // The timer starts before StartTransaction, which holds this job until the screen
                // closes.
                timer.Start();
                // The finally block disposes the timer and releases the waiting test even when
                // StartTransaction throws; result then stays null.
                try { result = new TerminalAdapter().StartTransaction(request); }
                finally { timer.Dispose(); closed.Set(); }
            });
            // Waits 25 s, 5 s past the deadline, to leave time for a forced close to finish.
            Assert.True(closed.Wait(25000) && DateTime.Now < deadline, "The screen did not close");
            // Every step must have returned true. A step that returns false is tried again on the
            // next tick, so with two steps step must end at 2.
            Assert.Equal(steps.Length, step);
            return result;
        }

        /// <summary>
        /// Looks up a private instance field by name. The lookup gives null for a name that does
        /// not exist, and Get then throws on that null.
        /// </summary>
        private static FieldInfo Field(string name)
        {
            return typeof(TerminalAdapterMainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// Works only on a TerminalAdapterMainForm, since Field searches that type alone.
        /// </summary>
        private static T Get<T>(Form form, string field)
        {
            return (T)Field(field).GetValue(form);
        }

        private static string Message(Form form)
        {
            return Get<Label>(form, "_lblCurrentMessage").Text;
        }

        /// <summary>
        /// Always returns true, so a click can end a step's &amp;&amp; chain.
        /// </summary>
        private static bool Click(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
            return true;
        }

        /// <summary>
        /// Presses "Pay with" once the panel shows, past the 150 ms after loading.
        /// </summary>
        private static bool PayWith(TerminalAdapterMainForm form)
        {
            // A stored load time of 0 means the form has not finished loading. Waiting 200 ms of
            // wall time clears the ignored window with room to spare. Until then, and until the
            // panel is visible, the step returns false and is tried again.
            var loaded = Get<long>(form, "_formLoadedTimeInMillis");
            return loaded > 0 && DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - loaded > 200 && Get<Panel>(form, "_pnlPayWithAfterpay").Visible && Click(form, "_btnPayWithAfterpay");
        }

        /// <summary>
        /// The step waits for an open form of type T, types text into its only TextBox, then
        /// presses the accept or cancel button. Single throws when the dialog's direct controls
        /// hold no TextBox, or more than one.
        /// </summary>
        private static Step Dialog<T>(string text, bool ok) where T : Form
        {
            return form =>
            {
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog == null) return false;
                dialog.Controls.OfType<TextBox>().Single().Text = text;
                (ok ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
                return true;
            };
        }

        private static bool AnswerFirst(TerminalAdapterMainForm form)
        {
            // Succeeds only once an answer button exists and is visible; it presses the first one.
            var answer = Get<Panel>(form, "_pnlAnswers").Controls.OfType<Button>().FirstOrDefault();
            if (answer == null || !answer.Visible) return false;
            answer.PerformClick();
            return true;
        }

        private static StandardTransactionRequest Request(StartRequestType type, long amount, long cashOut = 0)
        {
            return new StandardTransactionRequest(type, amount, cashOut, null);
        }

        /// <summary>
        /// Places an Afterpay purchase through the request manager, with no screen. It asserts the
        /// gateway raised no error and returns the order id, which later refunds can be made
        /// against. A fresh code is used unless one is given.
        /// </summary>
        private static string Order(long amount, string code = null)
        {
            var response = (AfterpayPurchaseResponse)IoC.Resolve<IAfterpayPurchaseRequestManager>().ProcessRequest(new AfterpayPurchaseRequest("", "", "Q", "R", code ?? NewCode(), amount));
            Assert.Null(response.Error);
            return response.OrderId;
        }

        [Fact]
        public void PayWithAfterpayAndAGoodCodeApprovesThePurchaseWithTheGatewaysReceiptAndReference() => WithAfterpay(true, () =>
        {
            TerminalAdapterMainForm screen = null;
            string status = null;
            var request = Request(Purchase, 2000);
            // Attached before Screen adds its own handlers. It reads the screen's message at the
            // moment the transaction completes, before the form closes.
            request.BackgroundWorkerToReportEventsTo.TransactionCompleted += delegate { status = Message(screen); };
            // The first step records the form for the handler above; the assignment is never null,
            // so the step then depends only on PayWith.
            var transaction = Screen(request, form => (screen = form) != null && PayWith(form), Dialog<AfterpayPurchaseForm>(NewCode(), true));
            Assert.Equal("Afterpay Purchase Approved", status);
            Assert.Equal(new[] { "APPROVED", "Afterpay", "" }, new[] { transaction.Result, transaction.CardType, transaction.AuthorisationCode });
            Assert.StartsWith("AR", transaction.ReferenceNumber);
            Assert.Contains("merchantReference=" + request.Transaction.ID, transaction.ExtraData);
            Assert.StartsWith("Afterpay\nPURCHASE\nAMOUNT $20.00\nORDER AP", transaction.Receipts.Single().GetText());
            Assert.Equal(new[] { "Started", "Receipt " + transaction.Receipts[0].GetText(), "Completed APPROVED" }, _reports);
        });

        [Fact]
        public void CancelInThePurchaseDialogReturnsToTheTerminalWhoseTransactionEndsCancelled() => WithAfterpay(true, () =>
        {
            var transaction = Screen(Request(Purchase, 2000), PayWith, Dialog<AfterpayPurchaseForm>("", false));
            Assert.Equal("CANCELLED", transaction.Result);
            Assert.Null(transaction.Error);
            // A cancel in the dialog yields no receipt and no error event, only the start and the
            // cancelled completion.
            Assert.Equal(new[] { "Started", "Completed CANCELLED" }, _reports);
        });

        [Fact]
        public void ARejectedCodeShowsTheGatewaysMessageBehindOKWhichReportsItToThePOS() => WithAfterpay(true, () =>
        {
            string shown = null;
            // The last step waits for the error message, records it along with whether the "Pay
            // with" panel is visible, then presses the first answer, the OK.
            var transaction = Screen(Request(Purchase, 2000), PayWith, Dialog<AfterpayPurchaseForm>("123", true),
                form => (shown = Message(form) + " " + Get<Panel>(form, "_pnlPayWithAfterpay").Visible).StartsWith("An Afterpay Error") && AnswerFirst(form));
            const string error = "Pre-approval code '123' is not 8 or more digits (400).";
            Assert.Equal("An Afterpay Error has occurred: \n" + error + " False", shown);
            Assert.Equal(error, transaction.Error.ErrorMessage);
            // No completion event follows the error.
            Assert.Equal(new[] { "Started", "Error " + error }, _reports);
        });

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ARefundPaidWithAfterpayIsRefundedByTheOrderIdOfThePurchase(bool known) => WithAfterpay(true, () =>
        {
            var orderId = known ? Order(3000) : "AP99999999";
            var request = Request(Refund, 1000);
            // The third step succeeds at once for a known order. For an unknown one it waits for
            // the error message and then presses OK.
            var transaction = Screen(request, form => Click(form, "btn_RefundWithAfterpay"), Dialog<AfterpayRefundForm>(orderId, true),
                form => known || Message(form).StartsWith("An Afterpay Error") && AnswerFirst(form));
            Assert.Equal(request.Transaction.ID, transaction.ID);
            if (known)
            {
                Assert.Equal(new[] { "APPROVED", "Afterpay" }, new[] { transaction.Result, transaction.CardType });
                Assert.Contains("REFUND\nAMOUNT $10.00\nORDER " + orderId, transaction.Receipts.Single().GetText());
            }
            else
                Assert.Equal(new[] { "Error Order 'AP99999999' is not known (404)." }, _reports);
        });

        [Theory]
        [InlineData("btn_RefundWithEft", "APPROVED")]
        [InlineData("_btnCancel", "CANCELLED")]
        public void ARefundPaidByEftRunsOnTheTerminalAndCancelAtTheChoiceEndsItCancelled(string button, string result) => WithAfterpay(true, () =>
        {
            var request = Request(Refund, 1000);
            var transaction = Screen(request, form => Get<Panel>(form, "pnlRefundSelection").Visible && Click(form, button));
            Assert.Equal(new[] { request.Transaction.ID, result }, new[] { transaction.ID, transaction.Result });
            Assert.Equal(result == "APPROVED" ? "VISA" : null, transaction.CardType);
        });

        [Fact]
        public void AContinuedRefundRunsOnTheTerminalWithoutTheRefundChoice() => WithAfterpay(true, () =>
        {
            var refund = Request(Refund, 1000);
            IoC.Resolve<IStartTransactionRequestManager>().ProcessRequest(refund);
            var request = new ContinueLastTransactionRequest(null) { StartTransactionType = Refund, LastTransactionAmount = 1000 };
            request.Transaction.ID = refund.Transaction.ID;
            // No steps are given, so the screen must finish without any click; a refund choice
            // waiting for input would hold it open until the deadline.
            var transaction = Screen(request);
            Assert.Equal(new[] { refund.Transaction.ID, "APPROVED" }, new[] { transaction.ID, transaction.Result });
        });

        // Records, for each message up to the question, whether "Pay with" or the refund choice showed.
        [Theory]
        [InlineData(true, Purchase, 0, "Purchase True|Swipe True|Signature False")]
        [InlineData(true, Purchase, 500, "Purchase False|Swipe False|Signature False")]
        [InlineData(false, Purchase, 0, "Purchase False|Swipe False|Signature False")]
        [InlineData(false, Refund, 0, "Refund False|Swipe False|Signature False")]
        public void ThePayWithPanelShowsOnAPurchaseWithoutCashOutWithAfterpayOnUntilPastTheSwipe(bool afterpay, StartRequestType type, long cashOut, string expected) => WithAfterpay(afterpay, () =>
        {
            var seen = new List<string>();
            var transaction = Screen(Request(type, 1099, cashOut), form =>
            {
                // Keeps the first word of the message, such as "Swipe", together with whether
                // either the "Pay with" panel or the refund panel is visible.
                var shown = Message(form).Split(' ')[0] + " " + (Get<Panel>(form, "_pnlPayWithAfterpay").Visible || Get<Panel>(form, "pnlRefundSelection").Visible);
                // Empty messages are skipped, and each word and visibility pair is recorded once,
                // in the order it first appears.
                if (Message(form) != "" && !seen.Contains(shown)) seen.Add(shown);
                // The step ends only when an answer button appears, so messages are recorded on
                // every tick until then.
                return AnswerFirst(form);
            });
            Assert.Equal(expected, string.Join("|", seen));
            Assert.Equal("APPROVED", transaction.Result);
        });

        [Fact]
        public void AClickWithin150MsOfLoadingIsIgnored() => WithAfterpay(true, () =>
        {
            var transaction = Screen(Request(Purchase, 2000), form =>
            {
                if (!Get<Panel>(form, "_pnlPayWithAfterpay").Visible) return false;
                // Sets the load time to 100 ms ago, inside the ignored window, just before
                // clicking. The click does nothing, and the transaction goes on at the terminal
                // and is approved as VISA.
                Field("_formLoadedTimeInMillis").SetValue(form, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 100);
                return Click(form, "_btnPayWithAfterpay");
            });
            Assert.Equal(new[] { "APPROVED", "VISA" }, new[] { transaction.Result, transaction.CardType });
        });

        [Fact]
        public void PayWithWhoseTerminalCancelFailsReportsTheErrorAndCloses() => WithAfterpay(true, () =>
        {
            // Only the integration server address is broken here, and the expected ConnectFailure
            // shows that the connection fails. The finally block restores it so later tests reach
            // the fixture again.
            Config.IntegrationServerBaseURL = "http://127.0.0.1:9/";
            try
            {
                var transaction = Screen(Request(Purchase, 2000), PayWith);
                const string error = "Could not connect to Mivolin. (ConnectFailure).";
                Assert.Equal(error, transaction.Error.ErrorMessage);
                Assert.Equal(new[] { "Started", "Error " + error }, _reports);
            }
            finally
            {
                Config.IntegrationServerBaseURL = _fixture.Server.BaseUrl;
            }
        });

        [Theory]
        [InlineData("purchase", "123", 100, "Pre-approval code '123' is not 8 or more digits (400).")]
        [InlineData("purchase", "used", 100, "Pre-approval code '{0}' was used before (400).")]
        [InlineData("refund", "AP99999999", 100, "Order 'AP99999999' is not known (404).")]
        [InlineData("refund", "order", 2001, "Refund of $20.01 is more than the $20.00 left on order {0} (400).")]
        [InlineData("purchase", "wrong key", 100, "Integration key not paired with this merchant and terminal (403).")]
        [InlineData("refund", "no gateway", 100, "Could not connect to Mivolin. (ConnectFailure).")]
        public void TheGatewaysErrorComesBackInTheResponseWithItsMessage(string kind, string value, long amount, string expected) => WithAfterpay(true, () =>
        {
            // A value is either used as written or is a keyword replaced by the setup below.
            // "used" places an order with a fresh code and then reuses that code. "order" places a
            // 2000-cent order, so a 2001-cent refund is one cent over, giving "$20.01" against
            // "$20.00". The last two keywords break the key or the gateway address. Expected texts
            // are then formatted with the final value.
            var key = Config.TerminalKey;
            if (value == "used") Order(100, value = NewCode());
            if (value == "order") value = Order(2000);
            if (value == "wrong key") Config.TerminalKey = "wrong";
            if (value == "no gateway") Config.AfterpayGatewayBaseURL = "http://127.0.0.1:9/";
            try
            {
                var response = kind == "purchase"
                    ? IoC.Resolve<IAfterpayPurchaseRequestManager>().ProcessRequest(new AfterpayPurchaseRequest("", "", "Q", "R", value, amount))
                    : IoC.Resolve<IAfterpayRefundRequestManager>().ProcessRequest(new AfterpayRefundRequest("", "", "Q", "R", value, amount));
                // The response keeps the type that matches its request even when it carries an
                // error.
                Assert.Equal(kind == "purchase" ? typeof(AfterpayPurchaseResponse) : typeof(AfterpayRefundResponse), response.GetType());
                Assert.Equal(string.Format(expected, value), response.Error.ErrorMessage);
                // Only the connection failure asks for a retry; every error the gateway answers
                // with is fatal.
                Assert.Equal(value == "no gateway" ? ErrorSeverity.AskRetry : ErrorSeverity.Fatal, response.Error.Severity);
            }
            finally
            {
                // Both settings are restored even when an assert fails, since Config outlives the
                // test.
                Config.TerminalKey = key;
                Config.AfterpayGatewayBaseURL = _fixture.Server.AfterpayUrl;
            }
        });
    }
}
