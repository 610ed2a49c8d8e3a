/*
 * Base for transaction-start requests. Each instance gets a new transaction ID and a cancellable
 * background worker for reporting events, and subclasses supply the type, query parameters,
 * description, message and log text.
 */
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public abstract class TransactionRequest : Request
  {
    private MivolinBackgroundWorker _backgroundWorkerToReportEventsTo;
    public Error LastTransactionError;

    protected TransactionRequest()
    {
      // The IoC container must be initialised before any subclass is constructed.
      _transaction.ID = IoC.Resolve<ITransactionIdProvider>().GenerateTransactionId();

      _backgroundWorkerToReportEventsTo = new MivolinBackgroundWorker();
      _backgroundWorkerToReportEventsTo.WorkerSupportsCancellation = true;
    }

    public abstract StartRequestType TransactionType { get; }
    public abstract string RequestParameters { get; }
    public abstract string Description { get; }
    public abstract string CustomMessage { get; }

    public MivolinBackgroundWorker BackgroundWorkerToReportEventsTo
    {
      get { return _backgroundWorkerToReportEventsTo; }
      set { _backgroundWorkerToReportEventsTo = value; }
    }

    public abstract string LogMessagePiece();

    /// <summary>
    /// Defaults to true until a caller changes it.
    /// </summary>
    private bool _integratedReceipt = true;

    public bool IntegratedReceipt
    {
      get
      {
        return _integratedReceipt;
      }
      set
      {
        _integratedReceipt = value;
      }
    }
  }
}
