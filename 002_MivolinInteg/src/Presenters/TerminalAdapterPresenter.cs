using System;
using System.Collections.Generic;
using System.ComponentModel;
using log4net;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.Printing;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;
using Timer = System.Windows.Forms.Timer;

namespace Mivolin.Integ.Presenters
{
  /// <summary>
  /// Runs a transaction for the transaction screen. Requests run on BackgroundWorkers started on
  /// the UI thread and the status is read on a Windows Forms timer, so the view is only called on
  /// that thread.
  /// </summary>
  public class TerminalAdapterPresenter : ITerminalAdapterPresenter
  {
    private const string COMPLETE = "COMPLETE";
    private const string YES = "Yes";

    private readonly ITerminalAdapterView _view;
    private readonly IStartTransactionRequestManager _startTransactionRequestManager;
    private readonly ICancelRequestManager _cancelRequestManager;
    private readonly ISendInputRequestManager _sendInputRequestManager;
    private readonly ITransactionStatusRequestManager _transactionStatusRequestManager;
    private readonly ICOMPrinter _printer;
    private readonly IMivolinConfigurationProvider _config;
    private readonly ILog _logger;
    private readonly Timer _updateTimer = new Timer();
    private readonly List<string> _previousMessages = new List<string>();

    private TransactionRequest _request;
    private Transaction _transaction = new Transaction();
    private IQuestion _question;
    private string _currentMessage;
    private int _receiptsHandled;
    private bool _statusRequestRunning;

    public TerminalAdapterPresenter(ITerminalAdapterView view, IStartTransactionRequestManager startTransactionRequestManager, ICancelRequestManager cancelRequestManager, ISendInputRequestManager sendInputRequestManager, ITransactionStatusRequestManager transactionStatusRequestManager, ICOMPrinter printer, IMivolinConfigurationProvider config, ILog logger)
    {
      _view = view;
      _startTransactionRequestManager = startTransactionRequestManager;
      _cancelRequestManager = cancelRequestManager;
      _sendInputRequestManager = sendInputRequestManager;
      _transactionStatusRequestManager = transactionStatusRequestManager;
      _printer = printer;
      _config = config;
      _logger = logger;
      _updateTimer.Tick += delegate { RequestStatus(); };
    }

    public bool InTestMode { get; set; }

    /// <summary>
    /// The running request's transaction; an empty one until a request is started.
    /// </summary>
    public Transaction Transaction
    {
      get { return _transaction; }
    }

    public void StartTransactionOperation(TransactionRequest request)
    {
      _request = request;
      _transaction = request.Transaction;
      // Cancel, input and status requests pick their service path from these.
      _transaction.IsEasyclaim = request is EasyclaimTransactionRequest;
      _transaction.IsHealthpoint = request is HealthpointTransactionRequest;
      ShowMessage(request.CustomMessage);
      Run(_startTransactionRequestManager, request, StartTransactionCompleted);
    }

    private void StartTransactionCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (e.Error == null)
      {
        _view.CancelButtonEnabled();
        StartUpdates();
        return;
      }

      var error = ErrorFrom(e.Error);
      error.TransactionStarted = false;
      if (error.Severity == ErrorSeverity.AskRetry)
      {
        DisplayQuestion(new RetryQuestion(error.ErrorMessage, error, delegate { StartTransactionOperation(_request); }, _view.ErrorOccurred));
      }
      else
      {
        _view.ErrorOccurred(error);
      }
    }

    public void StartUpdates()
    {
      _updateTimer.Interval = Math.Max(1, _config.MilliSecondsBetweenRetries);
      _updateTimer.Start();
    }

    private void RequestStatus()
    {
      // One status request at a time; a tick while one runs is skipped.
      if (_statusRequestRunning) return;
      _statusRequestRunning = true;
      Run(_transactionStatusRequestManager, new Request(_transaction), StatusReceived);
    }

    private void StatusReceived(object sender, RunWorkerCompletedEventArgs e)
    {
      _statusRequestRunning = false;
      // A status that arrives after the updates were stopped is disregarded.
      if (!_updateTimer.Enabled) return;
      var response = e.Error == null ? (TransactionStatusResponse)e.Result : new TransactionStatusResponse(ErrorFrom(e.Error));
      if (response.ErrorOccurred)
      {
        _logger.WarnFormat("Transaction status not read, trying again: {0}", response.Error.ErrorMessage);
        return;
      }

      ShowMessage(response.Message);
      if (response.Question != null && (_question == null || _question.GetText() != response.Question.GetText()))
        DisplayQuestion(response.Question);
      else if (response.Question == null && _question != null)
        ShowStatus(_currentMessage);

      for (; _receiptsHandled < response.Receipts.Count; _receiptsHandled++)
        HandOnReceipt(response.Receipts[_receiptsHandled]);

      if (response.Status != COMPLETE) return;
      _updateTimer.Stop();
      _transaction.Status = response.Status;
      _transaction.Result = response.Result;
      _transaction.AuthorisationCode = response.AuthorisationCode;
      _transaction.ReferenceNumber = response.ReferenceNumber;
      _transaction.CardType = response.CardType;
      _transaction.TipAmount = response.TipAmount;
      _transaction.TipCompletionReference = response.TipCompletionReference;
      _transaction.ExtraData = response.ExtraData;
      _transaction.Receipts = _request.IntegratedReceipt ? response.Receipts : new List<Receipt>();
      _view.TransactionComplete(_transaction);
    }

    private void HandOnReceipt(Receipt receipt)
    {
      try
      {
        _printer.Print(receipt);
      }
      catch (Exception exception)
      {
        _logger.Error("Receipt not printed", exception);
      }
      if (_request.IntegratedReceipt) _view.NewReceiptReady(receipt);
    }

    /// <summary>
    /// A new message becomes the status and the earlier ones, newest first, the previous messages.
    /// </summary>
    private void ShowMessage(string message)
    {
      if (string.IsNullOrEmpty(message) || message == _currentMessage) return;
      if (_currentMessage != null)
      {
        _previousMessages.Insert(0, _currentMessage);
        _view.PreviousMessages = string.Join(Environment.NewLine, _previousMessages.ToArray());
      }
      _currentMessage = message;
      ShowStatus(message);
    }

    /// <summary>
    /// The view's DisplayStatus also takes any question off the screen.
    /// </summary>
    private void ShowStatus(string message)
    {
      _question = null;
      _view.DisplayStatus(message ?? string.Empty);
    }

    public void DisplayQuestion(IQuestion question)
    {
      _question = question;
      _view.DisplayQuestion(question);
    }

    /// <summary>
    /// The question stays current after an answer, so the next status readings do not show it
    /// again; if the answer is not taken the question is shown again from the next reading.
    /// </summary>
    public void AnswerQuestion(string answer)
    {
      var retryQuestion = _question as RetryQuestion;
      if (retryQuestion != null)
      {
        _question = null;
        retryQuestion.CallDelegate(answer);
        return;
      }

      Run(_sendInputRequestManager, new SendInputRequest(_transaction, answer), delegate(object sender, RunWorkerCompletedEventArgs e)
      {
        if (e.Error != null) ShowStatus(ErrorFrom(e.Error).ErrorMessage);
      });
    }

    public void AutomaticallyAnswerYes()
    {
      var yes = _question == null ? null : Array.Find(_question.GetAnswers(), answer => string.Equals(answer, YES, StringComparison.OrdinalIgnoreCase));
      if (yes == null) return;
      _logger.InfoFormat("No answer given to '{0}', answering {1}", _question.GetText(), yes);
      AnswerQuestion(yes);
      _view.RemoveQuestion();
    }

    /// <summary>
    /// The status readings see the CANCELLED completion; a cancel that fails shows why and lets
    /// Cancel be pressed again.
    /// </summary>
    public void AttemptCancel()
    {
      Run(_cancelRequestManager, new Request(_transaction), delegate(object sender, RunWorkerCompletedEventArgs e)
      {
        if (e.Error == null) return;
        ShowStatus(ErrorFrom(e.Error).ErrorMessage);
        _view.CancelFinished();
      });
    }

    /// <summary>
    /// Stops the updates (StartUpdates resumes them) and cancels; a failed cancel is reported as
    /// an error before cancelCompleted is called.
    /// </summary>
    public void AttemptCancel(RunWorkerCompletedEventHandler cancelCompleted)
    {
      _updateTimer.Stop();
      Run(_cancelRequestManager, new Request(_transaction), delegate(object sender, RunWorkerCompletedEventArgs e)
      {
        if (e.Error != null) _view.ErrorOccurred(ErrorFrom(e.Error));
        cancelCompleted(sender, e);
      });
    }

    public void CancelClickedWhenUnhooked()
    {
      _logger.Info("Cancel pressed again while a cancel is in progress; disregarded");
    }

    private static void Run(IRequestManager requestManager, Request request, RunWorkerCompletedEventHandler completed)
    {
      var worker = new BackgroundWorker();
      worker.DoWork += requestManager.InitiateRequest;
      worker.RunWorkerCompleted += completed;
      worker.RunWorkerAsync(request);
    }

    private static Error ErrorFrom(Exception exception)
    {
      var mivolinException = exception as MivolinException;
      return mivolinException != null ? mivolinException.Error : new Error(exception.Message);
    }
  }
}
