/*
 * Represents resuming the previous transaction. The caller fills in the last request type and
 * amounts through setters, and the type, description and message are all derived from those values
 * rather than fixed.
 */
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Common.Utility;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public class ContinueLastTransactionRequest : TransactionRequest
  {
    private string lastTransactionId;
    private StartRequestType lastRequestType;
    private long lastTransactionAmount;
    private long lastTransactionCashOutAmount;

    /// <summary>
    /// Sets no merchant or terminal, so MerchantInformationSupplied is false. The base constructor
    /// still generates a fresh transaction ID.
    /// </summary>
    public ContinueLastTransactionRequest(POSInformation posInformation)
    {
      _posInformation = posInformation;
    }

    public override StartRequestType TransactionType
    {
      get { return lastRequestType; }
    }

    /// <summary>
    /// Shares its field with TransactionType, so setting this also changes the reported transaction
    /// type and the Description.
    /// </summary>
    public StartRequestType StartTransactionType
    {
      get { return lastRequestType; }
      set { lastRequestType = value; }
    }

    public long LastTransactionAmount
    {
      get { return lastTransactionAmount; }
      set { lastTransactionAmount = value; }
    }

    public override string RequestParameters
    {
      get { return ""; }
    }

    public override string Description
    {
      get { return lastRequestType.ToString(); }
    }

    public override string CustomMessage
    {
      get
      {
        if (LastTransactionError != null)
        {
          return string.Format("Error continuing last transaction: {0}", LastTransactionError.ErrorMessage);
        }

        switch (lastRequestType)
        {
          case StartRequestType.Purchase:
            return string.Format("Continuing last Purchase transaction - Amount: {0}, Cashout: {1}", Format.ToDollars(lastTransactionAmount), Format.ToDollars(lastTransactionCashOutAmount));
          case StartRequestType.Refund:
            return string.Format("Continuing last Refund transaction - Amount: {0}", Format.ToDollars(lastTransactionAmount));
          case StartRequestType.OpenTab:
            return string.Format("Continuing last OpenTab transaction - Tab limit: {0}", Format.ToDollars(lastTransactionAmount));
        }
        return "Unknown request started";
      }
    }

    public long LastTransactionCashOutAmount
    {
      get { return lastTransactionCashOutAmount; }
      set { lastTransactionCashOutAmount = value; }
    }

    public override string LogMessagePiece()
    {
      return this.CustomMessage;
    }
  }
}
