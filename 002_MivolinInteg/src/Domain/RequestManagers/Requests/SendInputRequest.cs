/*
 * Carries an input value for an existing transaction. It uses the Transaction constructor, so
 * merchant and terminal stay unset.
 */
namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public class SendInputRequest : Request
  {
    private readonly string _inputValue = string.Empty;

    public SendInputRequest(Transaction transaction, string inputValue)
      : base(transaction)
    {
      _inputValue = inputValue;
    }

    public string InputValue
    {
      get { return _inputValue; }
    }
  }
}
