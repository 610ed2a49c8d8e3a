using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ.Presenters
{
  /// <summary>
  /// What the transaction screen offers its presenter; the presenter calls it on the UI thread.
  /// </summary>
  public interface ITerminalAdapterView
  {
    TransactionRequest TransactionRequest { set; }
    Transaction Transaction { get; }
    string PreviousMessages { set; }
    void DisplayQuestion(IQuestion question);
    void ErrorOccurred(Error error);
    void NewReceiptReady(Receipt receipt);
    void TransactionComplete(Transaction transaction);
    void DisplayStatus(string statusMessage);
    void RemoveQuestion();
    void CancelFinished();
    void CancelButtonEnabled();
  }
}
