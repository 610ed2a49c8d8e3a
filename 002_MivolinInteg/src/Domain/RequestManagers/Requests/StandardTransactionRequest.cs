/*
 * Describes a purchase or refund start request. It stores the type and both amounts in cents, and
 * renders them three ways: as the form parameters sent to the server, as a dollar message for
 * display and as a cents-only log piece. The shorter constructor leaves the merchant and terminal
 * IDs as the base class sets them. The longer one chains to it and then sets both.
 */
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  /// <summary>
  /// A purchase or refund; amounts are in cents and shown in dollars.
  /// </summary>
  public class StandardTransactionRequest : TransactionRequest
  {
    private readonly StartRequestType _type;
    private readonly long _transactionAmount;
    private readonly long _cashOutAmount;

    public StandardTransactionRequest(StartRequestType type, long transactionAmount, long cashOutAmount, POSInformation posInformation)
    {
      _type = type;
      _transactionAmount = transactionAmount;
      _cashOutAmount = cashOutAmount;
      // _posInformation is inherited and may be null, since Program passes null when no --pos
      // option is given.
      _posInformation = posInformation;
    }

    /// <summary>
    /// TID "0" is replaced by the configured terminal ID.
    /// </summary>
    public StandardTransactionRequest(string merchantID, string terminalID, StartRequestType type, long transactionAmount, long cashOutAmount, POSInformation posInformation)
      : this(type, transactionAmount, cashOutAmount, posInformation)
    {
      _merchantID = merchantID;
      _terminalID = terminalID == "0" ? IoC.Resolve<IMivolinConfigurationProvider>().TerminalID : terminalID;
    }

    public override StartRequestType TransactionType
    {
      get { return _type; }
    }

    public override string RequestParameters
    {
      // Example: a purchase of 1250 with no cash out gives
      // "type=purchase&amount=1250&cashOutAmount=0&integratedReceipt=true".
      get { return string.Format("type={0}&amount={1}&cashOutAmount={2}&integratedReceipt={3}", _type.ToString().ToLower(), _transactionAmount, _cashOutAmount, IntegratedReceipt.ToString().ToLower()); }
    }

    public override string Description
    {
      get { return _type.ToString(); }
    }

    public override string CustomMessage
    {
      get
      {
        // Any type other than Purchase gets the refund wording and no cash out.
        if (_type == StartRequestType.Purchase)
          return string.Format("Purchase started - Amount: {0}, Cashout: {1}", Format.ToDollars(_transactionAmount), Format.ToDollars(_cashOutAmount));
        return string.Format("Refund started - Amount: {0}", Format.ToDollars(_transactionAmount));
      }
    }

    public long TransactionAmount
    {
      get { return _transactionAmount; }
    }

    public long CashOutAmount
    {
      get { return _cashOutAmount; }
    }

    public string TransactionId
    {
      // Reads the ID of the inherited _transaction, so it depends on that field having been set.
      get { return _transaction.ID; }
    }

    public override string LogMessagePiece()
    {
      // Logs raw cents, not dollars, so 1250 with no cash out gives "Amount: 1250, Cashout: 0".
      return string.Format("Amount: {0}, Cashout: {1}", _transactionAmount, _cashOutAmount);
    }
  }
}
