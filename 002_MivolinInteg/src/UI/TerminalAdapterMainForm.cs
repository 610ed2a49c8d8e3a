/*
 * Hosts the terminal screen. It shows the amounts of a TransactionRequest, displays the
 * presenter's status messages and questions, and reports receipts, errors and completion through
 * the request's MivolinBackgroundWorker. OnLoad calls StartTransactionOperation. That either
 * starts the terminal flow through Presenter or, for standard refunds with Afterpay enabled, waits
 * in pnlRefundSelection for an EFT or Afterpay choice. The pay-with button first cancels the
 * terminal flow. When that cancel completes, it opens a purchase or refund form, and that form's
 * result is sent by a request manager on a BackgroundWorker. Shared flags track swipe-screen
 * progress, errors and whether the Afterpay flow began, and these drive panel visibility and error
 * handling.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows.Forms;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Presenters;
using Mivolin.Integ.UI.Controls;
using Mivolin.Common.Utility;
using System.ComponentModel;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.Utilities;
using System.Threading;
using System.Runtime.InteropServices;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.UI.Properties;
using Timer = System.Windows.Forms.Timer;

namespace Mivolin.Integ.UI
{
    [ExcludeFromCodeCoverage]
    public partial class TerminalAdapterMainForm : TerminalAdapterMainFormBaseClassToMakeDesignerWork, ITerminalAdapterView
    {
        /// <summary>
        /// Minimum time in milliseconds between OnLoad and a pay-with click for the click to count,
        /// so a click 100 ms after load is ignored and one 200 ms after load proceeds.
        /// </summary>
        private const long AFTERPAY_CLICK_TIME_THRESHOLD = 150; // 0.15 seconds

        /// <summary>
        /// Writes the Info and Warn entries for the Afterpay button and the Afterpay start steps.
        /// </summary>
        private log4net.ILog _logger = new LogProvider().Logger;

        #region WindowsAPICode

        /// <summary>
        /// Win32 SetWindowPos, used only by the constructor to make the borderless form stay above
        /// ordinary windows.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        extern public static int SetWindowPos(IntPtr hWnd,
                                              IntPtr hWndInsertAfter,
                                              int X,
                                              int Y,
                                              int cx,
                                              int cy,
                                              uint uFlags);

        /// <summary>
        /// Passed as hWndInsertAfter, this Win32 value places the window above all non-topmost
        /// windows and keeps it there.
        /// </summary>
        public const int HWND_TOPMOST = -1;
        /// <summary>
        /// Win32 flag that makes the window re-apply its frame styles while it is repositioned.
        /// </summary>
        public const uint SWP_FRAMECHANGED = 0x0020;
        /// <summary>
        /// Win32 flag that shows the window as part of the same SetWindowPos call.
        /// </summary>
        public const uint SWP_SHOWWINDOW = 0x0040;

        #endregion

        /// <summary>
        /// The Cancel button starts disabled in the designer, so hooking its handler here does not
        /// let anyone cancel before CancelButtonEnabled runs.
        /// </summary>
        public TerminalAdapterMainForm()
        {
            InitializeComponent();

            SetScreenPosition();
            // Attaches CancelButtonClicked. Removing LogCancelDisregarded first is a no-op when it
            // was never attached.
            CancelFinished();

            // Test mode skips the topmost call. The call reads this.Handle, which forces the
            // native window to be created during construction.
            if (!Presenter.InTestMode)
            {
                // Keeps the current position and size and only changes z-order and frame, so the
                // position from SetScreenPosition stays.
                SetWindowPos(
                    this.Handle,
                    (IntPtr)HWND_TOPMOST,
                    this.Left,
                    this.Top,
                    this.Width,
                    this.Height,
                    SWP_FRAMECHANGED | SWP_SHOWWINDOW);
            }
        }

        /// <summary>
        /// Re-evaluated on every message change. The panel shows only when all four conditions
        /// hold, and any single failing condition hides it again.
        /// </summary>
        private void EnablePayWithAfterpayPanel()
        {
            // Once an Afterpay transaction has started the panel stays hidden, since its button is
            // disabled from then on.
            if (Config.AfterpayEnabled && !_startedAfterpayTransaction && TransactionMeetsPayWithAfterpayPanelCriteria() && AtStageOfTransactionWhereAfterpayCanBegin())
            {
                _pnlPayWithAfterpay.Visible = true;
            }
            else
            {
                _pnlPayWithAfterpay.Visible = false;
            }
        }

        /// <summary>
        /// True only for a purchase whose request is exactly StandardTransactionRequest, since
        /// GetType equality excludes subclasses, and whose cash-out is zero. A purchase with any
        /// cash-out amount gets no pay-with panel.
        /// </summary>
        private bool TransactionMeetsPayWithAfterpayPanelCriteria()
        {
            bool transactionMeetsPayWithAfterpayPanelCriteria = false;
            
            if (_transactionRequest.TransactionType == StartRequestType.Purchase)
            {
                if (_transactionRequest.GetType() == typeof(StandardTransactionRequest))
                {
                    StandardTransactionRequest standardTransactionRequest = (StandardTransactionRequest)_transactionRequest;
                    if (standardTransactionRequest.CashOutAmount == 0)
                    {
                        transactionMeetsPayWithAfterpayPanelCriteria = true;
                    }
                }
            }

            return transactionMeetsPayWithAfterpayPanelCriteria;
        }

        /// <summary>
        /// Example message sequence: "Insert card" gives true because no swipe screen has been seen
        /// yet, "Swipe card" gives true, and a later "Processing" gives false for the rest of the
        /// transaction.
        /// </summary>
        private bool AtStageOfTransactionWhereAfterpayCanBegin()
        {
            // The criteria is:
            // 1. On a swipe screen   
            // 2. OR before we've reached a swipe screen
            return ((_currentlyOnASwipeScreen) || (!_weHaveReachedASwipeScreen));
        }

        /// <summary>
        /// With a single monitor Windows Forms centres the form. With several monitors it is placed
        /// manually at the centre of the primary screen's working area.
        /// </summary>
        private void SetScreenPosition()
        {
            if (SystemInformation.MonitorCount == 1)
            {
                this.StartPosition = FormStartPosition.CenterScreen;
            }
            else
            {
                this.StartPosition = FormStartPosition.Manual;
                // For a 1920x1040 working area and the 639x514 form, integer division gives
                // (1920-639)/2 = 640 and (1040-514)/2 = 263.
                this.Location = new System.Drawing.Point((Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2);
            }
        }

        #region ITerminalAdapterView Members

        /// <summary>
        /// Write-only. It must be set before OnLoad, because StartTransactionOperation and all
        /// display methods read _transactionRequest.
        /// </summary>
        public TransactionRequest TransactionRequest
        {
            set { _transactionRequest = value; }
        }

        public Transaction Transaction
        {
            // Reads through to the presenter's transaction. The form keeps no copy of its own.
            get { return Presenter.Transaction; }
        }

        #endregion

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached, so each read of
        /// AfterpayEnabled, PrinterType or the error pause goes through the container.
        /// </summary>
        private IMivolinConfigurationProvider Config
        {
            get { return IoC.Resolve<IMivolinConfigurationProvider>(); }
        }

        /// <summary>
        /// Taken from the request in StartTransactionOperation. All start, receipt, error and
        /// completion reports go through it, so it must be set before any of them fire.
        /// </summary>
        private MivolinBackgroundWorker _backgroundWorkerToReportEventsTo = null;
        private TransactionRequest _transactionRequest;
        /// <summary>
        /// Volatile so that reads see the latest write from any thread. StartAfterpayTransaction
        /// checks it to refuse the Afterpay flow after an error.
        /// </summary>
        private volatile bool _errorOccurred = false;
        /// <summary>
        /// Set once the Afterpay flow begins. From then on it hides the pay-with panel and makes
        /// ErrorOccurred ignore errors that are not from a started transaction.
        /// </summary>
        private volatile bool _startedAfterpayTransaction = false;

        /// <summary>
        /// Sets the current display to a new message
        /// </summary>
        /// <param name="message">The message to display</param>
        private void SetCurrentMessage(string message)
        {
            // Ordinal-like prefix test on the raw message. Only text beginning with "Swipe" in
            // that exact case counts as a swipe screen.
            bool currentlyOnASwipeScreen = message.StartsWith("Swipe");
            if (currentlyOnASwipeScreen)
            {
                // Latched and never reset, so once any swipe screen appears, later non-swipe
                // messages make AtStageOfTransactionWhereAfterpayCanBegin false.
                _weHaveReachedASwipeScreen = true;
            }
            _currentlyOnASwipeScreen = currentlyOnASwipeScreen;

            // Swipe state is updated first because the panel check reads both flags.
            EnablePayWithAfterpayPanel();

            _lblCurrentMessage.Text = message;
        }

        /// <summary>
        /// Replaces the whole history text rather than appending. Refresh forces an immediate
        /// repaint.
        /// </summary>
        public string PreviousMessages
        {
            set
            {
                _txtMessages.Text = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// The question's text becomes the current message, and its answers become numbered buttons
        /// in _pnlAnswers.
        /// </summary>
        public void DisplayQuestion(IQuestion question)
        {
            //Changing the question for some reason causes flickering... workaround:
            if (_pnlQuestionIcon.Visible && question.GetText() == _lblCurrentMessage.Text) return;

            // Error-state questions show the error image instead of the question icon. Both sit at
            // the same location, so BringToFront puts the chosen one on top.
            Panel questionPanel = question.IsInErrorState() ? _pnlServerInputErrorImage : _pnlQuestionIcon;
            questionPanel.Visible = true;
            questionPanel.BringToFront();
            SetCurrentMessage(question.GetText());
            _pnlAnswers.Visible = true;
            // Old buttons are cleared before the new ones are added, so button numbering restarts
            // at 1 for each question.
            ClearAnswers();
            PopulateAnswers(question.GetAnswers());
            Focus();

            // In test mode an error question that offers "Stop" is answered automatically, so
            // tests do not wait on it.
            if (Presenter.InTestMode && question.IsInErrorState() && question.GetAnswersCommaDelimited().Contains("Stop")) Presenter.AnswerQuestion("Stop");
            // Any question text containing "Signature OK?" starts the beep and auto-yes timers.
            // RemoveQuestion or the cancel paths stop them.
            if (question.GetText().IndexOf("Signature OK?") != -1) StartSignatureTimers();
        }

        private Timer _beepTimer;
        private Timer _answerYesTimer;

        /// <summary>
        /// Two one-shot Windows Forms timers, both ticking on the UI thread. One beeps once after
        /// 30 s, and the other answers Yes through the presenter after 60 s. Each tick handler
        /// stops its own timer.
        /// </summary>
        private void StartSignatureTimers()
        {
            _beepTimer = new Timer();
            _beepTimer.Tick += PlayBeep;
            _beepTimer.Interval = 30000;
            _beepTimer.Enabled = true;
            _beepTimer.Start();

            _answerYesTimer = new Timer();
            _answerYesTimer.Tick += delegate
                                        {
                                            _answerYesTimer.Stop();
                                            Presenter.AutomaticallyAnswerYes();
                                        };
            _answerYesTimer.Interval = 60000;
            _answerYesTimer.Enabled = true;
            _answerYesTimer.Start();
        }

        /// <summary>
        /// Null checks cover calls made before any signature question has created the timers.
        /// </summary>
        private void StopSignatureTimers()
        {
            if (_beepTimer != null) _beepTimer.Stop();
            if (_answerYesTimer != null) _answerYesTimer.Stop();
        }

        /// <summary>
        /// Plays one two-tone beep of 700 Hz then 500 Hz, half a second each. The timer is stopped
        /// first so it does not repeat.
        /// </summary>
        private void PlayBeep(object sender, EventArgs eventArgs)
        {
            _beepTimer.Stop();
            Console.Beep(700, 500);
            Console.Beep(500, 500);
        }

        /// <summary>
        /// The flag is set before the early return, so even an ignored error still prevents a
        /// pending Afterpay start.
        /// </summary>
        public void ErrorOccurred(Error error)
        {
            _errorOccurred = true;

            // Once the Afterpay flow has begun, errors from the cancelled terminal flow, where
            // TransactionStarted is false, are dropped.
            if (_startedAfterpayTransaction && !error.TransactionStarted)
            {
                // If this transaction started as an Afterpay transaction, then we will only care
                // about errors if they're errors on the at-the-pin transaction.
                return;
            }
            else
            {
                //hack disable quit button etc.
                StopSignatureTimers();
                // Both buttons are disabled so nothing can start or cancel while the error is
                // shown.
                _btnPayWithAfterpay.Enabled = false;
                _btnCancel.Enabled = false;
                _pnlServerInputErrorImage.Visible = true;
                SetCurrentMessage(error.ErrorMessage);
                this.Refresh();
                // Mono's X11 driver sends the painting to the screen only while it processes events.
                Application.DoEvents();

                // Blocks the UI thread for the configured time so the error stays on screen. The
                // error is then saved as LastTransactionError and reported before the form closes.
                Thread.Sleep(Config.MilliSecondsToPauseOnError);
                Config.LastTransactionError = error.ErrorMessage;
                ReportError(error);

                Close();
            }
            
        }

        /// <summary>
        /// Receipts go to the background worker as they arrive, independent of completion.
        /// </summary>
        public void NewReceiptReady(Receipt receipt)
        {
            _backgroundWorkerToReportEventsTo.ReportReceipt(receipt);
        }

        /// <summary>
        /// Completion is reported before Close so the form is still alive while the report is
        /// queued.
        /// </summary>
        public void TransactionComplete(Transaction transaction)
        {
            _backgroundWorkerToReportEventsTo.ReportTransactionComplete(transaction);
            Close();
        }

        /// <summary>
        /// Showing a status also removes any open question, which stops the signature timers.
        /// </summary>
        public void DisplayStatus(string statusMessage)
        {
            SetCurrentMessage(statusMessage);
            RemoveQuestion();
        }

        /// <summary>
        /// Hides the answers and both icons together, so an error image left from an error question
        /// does not remain under a later status.
        /// </summary>
        public void RemoveQuestion()
        {
            StopSignatureTimers();
            _pnlAnswers.Visible = false;
            _pnlQuestionIcon.Visible = false;
            _pnlServerInputErrorImage.Visible = false;
        }

        /// <summary>
        /// Re-attaches CancelButtonClicked and detaches the logging handler, which is the reverse
        /// of UnHookCancelButton.
        /// </summary>
        public void CancelFinished()
        {
            // We don't want the user to be able to cancel multiple times, and we also don't want to call this initially, as a transaction has not begun yet
            _btnCancel.Click -= LogCancelDisregarded;
            _btnCancel.Click += CancelButtonClicked;
        }

        public void CancelButtonEnabled()
        {
            // Only enables the button. Which handler a click reaches depends on the hook state set
            // by CancelFinished and UnHookCancelButton.
            _btnCancel.Enabled = true;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch when OnLoad finished starting the transaction. It
        /// stays 0 until then.
        /// </summary>
        private long _formLoadedTimeInMillis;
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The transaction is started only after base.OnLoad, once the form is loading, and the
            // load time is recorded after that start.
            StartTransactionOperation();
            // We use this when determining if Afterpay button clicks are deliberate - refer to _btnPayWithAfterpay_Click
            _formLoadedTimeInMillis = CurrentTimeInMillis();
        }

        private static long CurrentTimeInMillis()
        {
            // Uses UTC so a local time-zone change cannot shift the difference used by the click
            // threshold.
            return (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds;
        }

        /// <summary>
        /// The button's Name holds the bare answer text, and its Text appends a 1-based number. For
        /// example, the first answer "YES" shows "YES  (1)", and OptionClicked still sends "YES".
        /// </summary>
        private void ShowNewButton(string buttonText, EventHandler delegateMethod)
        {
            Button newButton = new Button();

            newButton.Name = buttonText;
            // Counts the buttons already in _pnlAnswers before this one is added, which yields 1,
            // 2, 3 in add order to match the key shortcuts.
            newButton.Text = string.Format("{0}  ({1})", buttonText, AnswerButtons().Count + 1);
            newButton.Size = new System.Drawing.Size(127, 51);
            newButton.Padding = new Padding(0, 0, 0, 0);
            newButton.Margin = new Padding(0, 0, 12, 0);
            newButton.BackColor = System.Drawing.SystemColors.Control;

            newButton.Click += delegateMethod;
            _pnlAnswers.Controls.Add(newButton);
        }

        /// <summary>
        /// Stamps the error with the presenter's transaction ID and stores it on that transaction
        /// before reporting, so callers must set the ID first.
        /// </summary>
        private void ReportError(Error error)
        {
            error.TransactionID = Presenter.Transaction.ID;
            Presenter.Transaction.Error = error;
            _backgroundWorkerToReportEventsTo.ReportErrorOccurred(error);
        }

        public void StartTransactionOperation()
        {
            // The receipt is integrated unless the configured printer type is exactly "TERMINAL".
            _transactionRequest.IntegratedReceipt = Config.PrinterType != "TERMINAL";
            _backgroundWorkerToReportEventsTo = _transactionRequest.BackgroundWorkerToReportEventsTo;

            // A request that carries a previous error goes straight to ErrorOccurred, which
            // reports it and closes without starting anything.
            if (_transactionRequest.LastTransactionError != null)
            {
                // The error is reported for the saved transaction, which the presenter never starts.
                Presenter.Transaction.ID = _transactionRequest.Transaction.ID;
                this.ErrorOccurred(_transactionRequest.LastTransactionError);
            }
            else
            {
                // Stays true unless the refund branch defers the start to the operator's EFT or
                // Afterpay choice.
                bool startTransactionOperation = true;
                // For purchases the panel is shown from config and the request's criteria, before
                // any swipe-screen state exists. SetCurrentMessage refines it afterwards.
                if (_transactionRequest.TransactionType == StartRequestType.Purchase)
                {
                    // Omits the swipe-stage check because no message has been shown yet, so both
                    // swipe flags are still false.
                    if (Config.AfterpayEnabled && TransactionMeetsPayWithAfterpayPanelCriteria())
                    {
                        _pnlPayWithAfterpay.Visible = true;
                        _logger.Info("Afterpay is enabled and at a stage of transaction where Afterpay can begin");
                    }
                    else
                    {
                        _pnlPayWithAfterpay.Visible = false;
                    }
                }
                else if (_transactionRequest.TransactionType == StartRequestType.Refund)
                {
                    // On standard refunds with Afterpay enabled, the terminal is not started yet.
                    // The operator first picks EFT or Afterpay in pnlRefundSelection, and Cancel is
                    // enabled for that choice.
                    if (Config.AfterpayEnabled && _transactionRequest.GetType() == typeof(StandardTransactionRequest) && AtStageOfTransactionWhereAfterpayCanBegin())
                    {
                        startTransactionOperation = false;
                        pnlRefundSelection.Visible = true;
                        // The presenter's transaction stays empty until the terminal starts, so it
                        // takes the request's id for an Afterpay refund or a cancel here.
                        Presenter.Transaction.ID = _transactionRequest.Transaction.ID;
                        _btnCancel.Enabled = true;
                    }
                }

                if (startTransactionOperation)
                {
                    // The start event is reported only when the terminal flow actually starts. The
                    // deferred refund path reports it later in btn_RefundWithEft_Click.
                    Presenter.StartTransactionOperation(_transactionRequest);
                    ReportStartOfTransactionEvent();
                }

                // Runs on every non-error path, including the deferred refund, so the amounts show
                // while the operator chooses.
                DisplayTransactionDetails(_transactionRequest);
            }
        }

        private void ReportStartOfTransactionEvent()
        {
            _backgroundWorkerToReportEventsTo.ReportStartTransactionOccurred(this);
        }

        /// <summary>
        /// Chooses by exact runtime type. A request type not listed here leaves the designer
        /// defaults, such as "$0.00", on screen.
        /// </summary>
        private void DisplayTransactionDetails(TransactionRequest transactionRequest)
        {
            _lblTransactionType.Text = transactionRequest.Description;

            if (transactionRequest.GetType() == typeof(StandardTransactionRequest))
                DisplayStandardTransactionRequestDetails(transactionRequest);
            else if (transactionRequest.GetType() == typeof(OpenTabTransactionRequest))
                DisplayOpenTabRequestDetails(transactionRequest);
            else if (transactionRequest.GetType() == typeof(EasyclaimTransactionRequest) || transactionRequest.GetType() == typeof(HealthpointTransactionRequest))
                HideAmounts();
            else if (transactionRequest.GetType() == typeof(ContinueLastTransactionRequest))
                DisplayContinueLastTransactionRequestDetails((ContinueLastTransactionRequest)transactionRequest);
        }

        /// <summary>
        /// For a continued open tab, the last amount is shown as the tab limit. Otherwise amount,
        /// cash-out and their sum are shown, with cash-out hidden when the transaction is not a
        /// purchase.
        /// </summary>
        private void DisplayContinueLastTransactionRequestDetails(ContinueLastTransactionRequest transactionRequest)
        {
            if (transactionRequest.TransactionType == StartRequestType.OpenTab)
            {
                HideAmounts();
                _lblAmount.Text = "Tab Limit";
                _lblAmountAmount.Text = transactionRequest.LastTransactionAmount.ToDollars();
                _lblAmount.Visible = true;
                _lblAmountAmount.Visible = true;
            }
            else
            {
                _lblAmountAmount.Text = transactionRequest.LastTransactionAmount.ToDollars();
                if (transactionRequest.TransactionType == StartRequestType.Purchase)
                    _lblCashoutAmount.Text = transactionRequest.LastTransactionCashOutAmount.ToDollars();
                else
                    HideCashoutLabels();
                // The total always adds the last cash-out amount, even when the cash-out labels
                // are hidden.
                _lblTotalAmount.Text = (transactionRequest.LastTransactionAmount + transactionRequest.LastTransactionCashOutAmount).ToDollars();
            }
        }

        /// <summary>
        /// The total is amount plus cash-out. The cash-out row is shown only for purchases.
        /// </summary>
        private void DisplayStandardTransactionRequestDetails(TransactionRequest transactionRequest)
        {
            StandardTransactionRequest standardTransactionRequest = (StandardTransactionRequest) transactionRequest;
            _lblAmountAmount.Text = standardTransactionRequest.TransactionAmount.ToDollars();
            if (standardTransactionRequest.TransactionType == StartRequestType.Purchase)
                _lblCashoutAmount.Text = standardTransactionRequest.CashOutAmount.ToDollars();
            else
                HideCashoutLabels();
            _lblTotalAmount.Text = (standardTransactionRequest.TransactionAmount + standardTransactionRequest.CashOutAmount).ToDollars();
        }

        /// <summary>
        /// Hides every amount row, then shows the amount row again relabelled "Tab Limit" with the
        /// tab limit value.
        /// </summary>
        private void DisplayOpenTabRequestDetails(TransactionRequest transactionRequest)
        {
            OpenTabTransactionRequest openTabTransactionRequest = (OpenTabTransactionRequest) transactionRequest;
            HideAmounts();
            _lblAmount.Text = "Tab Limit";
            _lblAmountAmount.Text = openTabTransactionRequest.TabLimit.ToDollars();
            _lblAmount.Visible = true;
            _lblAmountAmount.Visible = true;
        }

        /// <summary>
        /// All six labels are hidden. Callers that need a row back make it visible again
        /// afterwards.
        /// </summary>
        private void HideAmounts()
        {
            _lblTotalAmount.Visible = false;
            _lblTotal.Visible = false;
            _lblCashoutAmount.Visible = false;
            _lblCashout.Visible = false;
            _lblAmountAmount.Visible = false;
            _lblAmount.Visible = false;
        }

        /// <summary>
        /// Moves the Total row up 20 px into the gap left by the cash-out row. For example, Top 123
        /// becomes 103. Calling it twice would move the row up twice.
        /// </summary>
        private void HideCashoutLabels()
        {
            _lblCashoutAmount.Visible = false;
            _lblCashout.Visible = false;
            _lblTotalAmount.Top -= 20;
            _lblTotal.Top -= 20;
        }

        /// <summary>
        /// While an Afterpay error is pending, any answer button acknowledges it and closes the
        /// form. Otherwise the button's Name, which is the bare answer text, goes to the presenter.
        /// </summary>
        private void OptionClicked(object sender, EventArgs e)
        {
            if (_afterpayError != null)
            {
                HandleAfterpayError();
            }
            else
            {
                Button optionButton = (Button)sender;
                Presenter.AnswerQuestion(optionButton.Name);
                RemoveQuestion();
            }
        }

        /// <summary>
        /// Reached from either the OK answer or the one-minute timer. Stopping the timer first
        /// keeps the handling from running again from the timer.
        /// </summary>
        private void HandleAfterpayError()
        {
            StopAfterpayErrorAcknowledgementTimer();
            Config.LastTransactionError = _afterpayError.ErrorMessage;
            ReportError(_afterpayError);
            Close();
        }

        /// <summary>
        /// Adds buttons in the order given, and that order fixes their numeric shortcuts.
        /// </summary>
        private void PopulateAnswers(IEnumerable<string> answers)
        {
            foreach (string answer in answers)
                ShowNewButton(answer, OptionClicked);
        }

        private void ClearAnswers()
        {
            _pnlAnswers.Controls.Clear();
        }

        /// <summary>
        /// When the refund choice panel is showing, no terminal transaction exists, so the cancel
        /// is reported directly. Otherwise the presenter attempts the cancel, and later clicks are
        /// only logged.
        /// </summary>
        private void CancelButtonClicked(object sender, EventArgs e)
        {
            if (pnlRefundSelection.Visible)
            {
                CancelTransactionAndCloseForm();
            }
            else
            {
                _pnlAnswers.Visible = false;
                Presenter.AttemptCancel();
                UnHookCancelButton();
                StopSignatureTimers();
            }
        }

        /// <summary>
        /// Swaps handlers so that further Cancel clicks reach LogCancelDisregarded instead of
        /// repeating a cancel.
        /// </summary>
        private void UnHookCancelButton()
        {
            _btnCancel.Click -= CancelButtonClicked;
            _btnCancel.Click += LogCancelDisregarded;
        }

        private void LogCancelDisregarded(object sender, EventArgs e)
        {
            Presenter.CancelClickedWhenUnhooked();
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form sees key presses before the
        /// focused control does.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            CheckForButtonShortCut(e.KeyChar);
            base.OnKeyPress(e);
        }

        /// <summary>
        /// A digit key from 1 to 9 clicks the answer button with that number. For example, '2' with
        /// three buttons clicks the second one, while '0', a digit above the button count, and
        /// non-digits do nothing. Non-digit characters make Convert.ToInt32 throw, and the catch
        /// swallows that.
        /// </summary>
        private void CheckForButtonShortCut(char keyChar)
        {
            try
            {
                int keyPressed = Convert.ToInt32(keyChar.ToString());
                if (keyPressed > 0 && keyPressed < 10)
                {
                    IList<Button> buttons = AnswerButtons();
                    if (keyPressed <= buttons.Count) buttons[keyPressed - 1].PerformClick();
                }
            }
            catch
            {
                //no valid keyboard shortcut pressed... do nothing
            }
        }

        /// <summary>
        /// Filters _pnlAnswers to its Button children in control order. That order matches the
        /// numbers that ShowNewButton puts in the labels.
        /// </summary>
        private IList<Button> AnswerButtons()
        {
            IList<Button> buttons = new List<Button>();
            foreach (Control control in _pnlAnswers.Controls)
            {
                if (control is Button) buttons.Add((Button)control);
            }

            return buttons;
        }

        private void _btnPayWithAfterpay_Click(object sender, EventArgs e)
        {
            // Defend against clicks that occur before the form has been loaded
            long presentTimeInMillis = CurrentTimeInMillis();
            // A click 150 ms or less after load is treated as accidental and only logged.
            if (presentTimeInMillis - _formLoadedTimeInMillis > AFTERPAY_CLICK_TIME_THRESHOLD)
            {
                _logger.Info("Afterpay button clicked");
                // The whole form stays disabled until a child form closes or
                // StartAfterpayTransaction re-enables it on error.
                this.Enabled = false;
                // We don't want the user to be able to cancel once Afterpay transaction flow has started
                UnHookCancelButton();
                StopSignatureTimers();

                // Cancels the terminal flow and passes StartAfterpayTransaction as the
                // continuation. Its signature matches a RunWorkerCompleted handler.
                Presenter.AttemptCancel(StartAfterpayTransaction);
            }
            else
            {
                _logger.Warn("Inexpected Afterpay button click received. This click has been ignored");
            }
        }

        /// <summary>
        /// Runs after the terminal cancel completes. If an error was reported meanwhile, the form
        /// closes instead of opening an Afterpay form.
        /// </summary>
        public void StartAfterpayTransaction(object sender, RunWorkerCompletedEventArgs cancelTerminalTransactionResultArgs)
        {
            if (_errorOccurred)
            {
                _logger.Info("Unable to start Afterpay transaction");
                DisplayStatus("Unable to start Afterpay transaction");
                // ErrorOccurred has reported the error, but Mono Windows Forms ignores its Close
                // while the Afterpay click keeps the form disabled, so it is closed again enabled.
                this.Enabled = true;
                Close();
            }
            else
            {
                // Set before a child form opens so that terminal errors from here on are ignored
                // by ErrorOccurred.
                _startedAfterpayTransaction = true;
                _logger.Info("Afterpay Transaction Started");
                DisplayStatus("Afterpay Transaction Started");

                // The cast requires a StandardTransactionRequest, which the pay-with panel
                // criteria guarantee for purchases.
                StandardTransactionRequest startingRequest = (StandardTransactionRequest)_transactionRequest;
                if (startingRequest.TransactionType == StartRequestType.Refund)
                {
                    // Non-modal Show, so this form keeps running. The result arrives through
                    // AfterpayRefundFormClosed.
                    AfterpayRefundForm refundForm = new AfterpayRefundForm(startingRequest.TransactionAmount);
                    refundForm.FormClosed += AfterpayRefundFormClosed;
                    refundForm.Show();
                }
                else if (startingRequest.TransactionType == StartRequestType.Purchase)
                {
                    AfterpayPurchaseForm purchaseForm = new AfterpayPurchaseForm(startingRequest.TransactionAmount);
                    purchaseForm.FormClosed += AfterpayPurchaseFormClosed;
                    purchaseForm.Show();
                }
            }
        }

        /// <summary>
        /// The form is re-enabled, and both Cancel and the pay-with button are disabled whatever
        /// the refund form's result was.
        /// </summary>
        private void AfterpayRefundFormClosed(object sender, FormClosedEventArgs formClosedEventArgs)
        {
            this.Enabled = true;
            _btnCancel.Enabled = false;
            _btnPayWithAfterpay.Enabled = false;

            AfterpayRefundForm afterpayRefundForm = (AfterpayRefundForm)sender;
            // A cancelled refund form ends the whole transaction as cancelled, because the
            // terminal flow is not running.
            if (afterpayRefundForm.DialogResult.Equals(DialogResult.Cancel))
            {
                CancelTransactionAndCloseForm();
            }
            else if (afterpayRefundForm.DialogResult.Equals(DialogResult.OK))
            {
                DisplayStatus("Afterpay Transaction started");

                StandardTransactionRequest startingRequest = (StandardTransactionRequest)_transactionRequest;
                // The request takes the merchant and terminal IDs, a reference made of a fixed
                // prefix plus TransactionId, the raw TransactionId, the order ID entered in the
                // refund form, and the original amount.
                AfterpayRefundRequest refundRequest = new AfterpayRefundRequest(startingRequest.MerchantID,
                                                                                startingRequest.TerminalID,
                                                                                "MIVOLIN-"+startingRequest.TransactionId,
                                                                                startingRequest.TransactionId,
                                                                                afterpayRefundForm.OrderId, 
                                                                                startingRequest.TransactionAmount);

                _afterpayRefundRequestManager = IoC.Resolve<IAfterpayRefundRequestManager>();
                BackgroundWorker worker = new BackgroundWorker();
                // The refund call runs off the UI thread. AfterpayRefundCompleted then handles the
                // response on the thread that started the worker.
                worker.DoWork += _afterpayRefundRequestManager.InitiateRequest;
                worker.RunWorkerCompleted += AfterpayRefundCompleted;
                worker.RunWorkerAsync(refundRequest);
            }
        }

        /// <summary>
        /// Used by the refund choice panel's Cancel and by a cancelled refund form. It reports a
        /// cancelled completion for the presenter's transaction and closes the form.
        /// </summary>
        private void CancelTransactionAndCloseForm()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate
            {
                // The transaction is marked as cancelled with empty references and no receipts,
                // then reported to the till on the worker thread. The form closes on completion,
                // on the UI thread.
                Transaction transaction = Presenter.Transaction;
                transaction.Status = "COMPLETE";
                transaction.Result = "CANCELLED";
                transaction.AuthorisationCode = "";
                transaction.ReferenceNumber = "";
                transaction.TipAmount = 0;
                transaction.TipCompletionReference = "";
                transaction.ExtraData = "";
                transaction.Receipts = new List<Receipt>();
                _backgroundWorkerToReportEventsTo.ReportTransactionComplete(transaction);
            };
            worker.RunWorkerAsync();
            worker.RunWorkerCompleted += delegate
            {
                this.Close();
            };
        }

        /// <summary>
        /// The form is re-enabled, and both Cancel and the pay-with button are disabled whatever
        /// the purchase form's result was.
        /// </summary>
        private void AfterpayPurchaseFormClosed(object sender, FormClosedEventArgs formClosedEventArgs)
        {
            this.Enabled = true;
            _btnCancel.Enabled = false;
            _btnPayWithAfterpay.Enabled = false;

            AfterpayPurchaseForm afterpayPurchaseForm = (AfterpayPurchaseForm)sender;
            // Unlike the refund path, a cancelled purchase form leaves this form open and calls
            // Presenter.StartUpdates.
            if (afterpayPurchaseForm.DialogResult.Equals(DialogResult.Cancel))
            {
                Presenter.StartUpdates();
            }
            else if (afterpayPurchaseForm.DialogResult.Equals(DialogResult.OK))
            {
                DisplayStatus("Afterpay Transaction started");

                StandardTransactionRequest startingRequest = (StandardTransactionRequest)_transactionRequest;
                // Built the same way as the refund request, except that the code entered in the
                // purchase form takes the place of an order ID.
                AfterpayPurchaseRequest purchaseRequest = new AfterpayPurchaseRequest(startingRequest.MerchantID,
                                                                                      startingRequest.TerminalID,
                                                                                      "MIVOLIN-"+startingRequest.TransactionId,
                                                                                      startingRequest.TransactionId,
                                                                                      afterpayPurchaseForm.AfterpayCode, 
                                                                                      startingRequest.TransactionAmount);

                _afterpayPurchaseRequestManager = IoC.Resolve<IAfterpayPurchaseRequestManager>();
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += _afterpayPurchaseRequestManager.InitiateRequest;
                worker.RunWorkerCompleted += AfterpayPurchaseCompleted;
                worker.RunWorkerAsync(purchaseRequest);
            }
        }

        /// <summary>
        /// Holds a pending Afterpay error between the OK prompt and its acknowledgement. Being
        /// non-null is what makes OptionClicked switch to HandleAfterpayError.
        /// </summary>
        private Error _afterpayError;
        private Timer _afterpayErrorAcknowledgementTimer;
        /// <summary>
        /// The error is stored and the timer started before the question is shown, so an OK click
        /// or the timeout can finish it.
        /// </summary>
        private void ShowAfterpayErrorWithOKPrompt(Error error)
        {
            _afterpayError = error;
            StartAfterpayErrorAcknowledgementTimer();
            PreviousMessages = "Afterpay Transaction started";
            Refresh();
            Presenter.DisplayQuestion(new OKQuestion("An Afterpay Error has occurred: \n" + error.ErrorMessage, true));
        }

        /// <summary>
        /// Closes the form after one minute if the error prompt is never answered. The tick goes to
        /// HandleAfterpayError, which stops this timer.
        /// </summary>
        private void StartAfterpayErrorAcknowledgementTimer()
        {
            _afterpayErrorAcknowledgementTimer = new Timer();
            _afterpayErrorAcknowledgementTimer.Tick += delegate
            {
                HandleAfterpayError();
            };
            _afterpayErrorAcknowledgementTimer.Interval = 60000; // 1 minute
            _afterpayErrorAcknowledgementTimer.Enabled = true;
            _afterpayErrorAcknowledgementTimer.Start();
        }

        private void StopAfterpayErrorAcknowledgementTimer()
        {
            if (_afterpayErrorAcknowledgementTimer != null)
            {
                _afterpayErrorAcknowledgementTimer.Stop();
            }
        }

        /// <summary>
        /// On error the OK prompt takes over and the form stays open. On success the receipt is
        /// sent, the status is shown and an approved completion is reported.
        /// </summary>
        private void AfterpayPurchaseCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            AfterpayPurchaseResponse response = (AfterpayPurchaseResponse)runWorkerCompletedEventArgs.Result;
            if (response.ErrorOccurred)
            {
                ShowAfterpayErrorWithOKPrompt(response.Error);
                return;
            }
            else
            {
                Receipt receiptReceived = new Receipt(response.Receipt);
                if (_transactionRequest.IntegratedReceipt)
                {
                    // The receipt is sent immediately and is also attached to the transaction
                    // below, but only when the receipt is integrated.
                    NewReceiptReady(receiptReceived);
                }

                DisplayStatus("Afterpay Purchase Approved");
                PreviousMessages = "Afterpay Transaction started";
                Refresh();

                BackgroundWorker worker = new BackgroundWorker();
                // Fills the presenter's transaction with the approved result, the response's
                // reference and extra data, and card type "Afterpay". It then reports completion
                // off the UI thread.
                worker.DoWork += delegate
                {
                    Transaction transaction = Presenter.Transaction;
                    transaction.Status = "COMPLETE";
                    transaction.Result = "APPROVED";
                    transaction.AuthorisationCode = "";
                    transaction.ReferenceNumber = response.ReferenceNumber;
                    transaction.CardType = "Afterpay";
                    transaction.TipAmount = 0;
                    transaction.TipCompletionReference = "";
                    transaction.ExtraData = response.ExtraData;
                    if (_transactionRequest.IntegratedReceipt)
                    {
                        List<Receipt> receipts = new List<Receipt>();
                        receipts.Add(receiptReceived);
                        transaction.Receipts = receipts;
                    }
                    _backgroundWorkerToReportEventsTo.ReportTransactionComplete(transaction);
                };
                worker.RunWorkerAsync();
                // Close runs after reporting finishes, on the thread that started the worker.
                worker.RunWorkerCompleted += delegate
                {
                    this.Close();
                };
            }
        }

        /// <summary>
        /// Mirrors AfterpayPurchaseCompleted for refunds, with a refund response and the "Afterpay
        /// Refund Approved" status.
        /// </summary>
        private void AfterpayRefundCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            AfterpayRefundResponse response = (AfterpayRefundResponse)runWorkerCompletedEventArgs.Result;
            if (response.ErrorOccurred)
            {
                ShowAfterpayErrorWithOKPrompt(response.Error);
                return;
            }
            else
            {
                Receipt receiptReceived = new Receipt(response.Receipt);
                if (_transactionRequest.IntegratedReceipt)
                {
                    NewReceiptReady(receiptReceived);
                }

                DisplayStatus("Afterpay Refund Approved");
                PreviousMessages = "Afterpay Transaction started";
                Refresh();

                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += delegate
                {
                    Transaction transaction = Presenter.Transaction;
                    transaction.Status = "COMPLETE";
                    transaction.Result = "APPROVED";
                    transaction.AuthorisationCode = "";
                    transaction.ReferenceNumber = response.ReferenceNumber;
                    transaction.CardType = "Afterpay";
                    transaction.TipAmount = 0;
                    transaction.TipCompletionReference = "";
                    transaction.ExtraData = response.ExtraData;
                    if (_transactionRequest.IntegratedReceipt)
                    {
                        List<Receipt> receipts = new List<Receipt>();
                        receipts.Add(receiptReceived);
                        transaction.Receipts = receipts;
                    }
                    _backgroundWorkerToReportEventsTo.ReportTransactionComplete(transaction);
                };
                worker.RunWorkerAsync();
                worker.RunWorkerCompleted += delegate
                {
                    this.Close();
                };
            }
        }

        /// <summary>
        /// Latched by SetCurrentMessage on the first swipe message and never cleared.
        /// </summary>
        private bool _weHaveReachedASwipeScreen = false;
        /// <summary>
        /// True only while the most recent message starts with "Swipe".
        /// </summary>
        private bool _currentlyOnASwipeScreen = false;
        private IAfterpayPurchaseRequestManager _afterpayPurchaseRequestManager;
        private IAfterpayRefundRequestManager _afterpayRefundRequestManager;

        /// <summary>
        /// The terminal flow was never started on this path, so the refund form opens directly
        /// without a prior cancel.
        /// </summary>
        private void btn_RefundWithAfterpay_Click(object sender, EventArgs e)
        {
            pnlRefundSelection.Visible = false;
            _startedAfterpayTransaction = true;
            _logger.Info("Afterpay Transaction Started");
            DisplayStatus("Afterpay Transaction Started");

            StandardTransactionRequest startingRequest = (StandardTransactionRequest)_transactionRequest;
            AfterpayRefundForm refundForm = new AfterpayRefundForm(startingRequest.TransactionAmount);
            refundForm.FormClosed += AfterpayRefundFormClosed;
            refundForm.Show();
        }

        /// <summary>
        /// Starts the terminal flow that StartTransactionOperation deferred, and reports the start
        /// event that was skipped there.
        /// </summary>
        private void btn_RefundWithEft_Click(object sender, EventArgs e)
        {
            pnlRefundSelection.Visible = false;
            Presenter.StartTransactionOperation(_transactionRequest);
            ReportStartOfTransactionEvent();
        }
    }
}
