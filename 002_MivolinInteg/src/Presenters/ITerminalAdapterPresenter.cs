/*
 * What the transaction presenter offers: starting a transaction and updating it, answering
 * questions, and cancel attempts. One AttemptCancel overload takes a BackgroundWorker completion
 * handler.
 */
using System.ComponentModel;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ.Presenters
{
  public interface ITerminalAdapterPresenter
  {
    bool InTestMode { get; set; }
    Transaction Transaction { get; }
    void StartTransactionOperation(TransactionRequest request);
    void StartUpdates();
    void AnswerQuestion(string answer);
    void AutomaticallyAnswerYes();
    void AttemptCancel();
    void AttemptCancel(RunWorkerCompletedEventHandler cancelCompleted);
    void CancelClickedWhenUnhooked();
    void DisplayQuestion(IQuestion question);
  }
}
