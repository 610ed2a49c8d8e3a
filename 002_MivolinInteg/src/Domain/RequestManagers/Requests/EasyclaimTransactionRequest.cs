/*
 * Represents a Medicare Easyclaim start. The claim type, payload and rights-assigned flag are
 * stored, the claim type selects the StartRequestType, and RequestParameters turns the three
 * values into a query string.
 */
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Common.Utility;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public class EasyclaimTransactionRequest : TransactionRequest
  {
    public const string BULK_BILL = "bulkbill";
    public const string FULLY_PAID = "fullypaid";
    public const string PART_PAID = "partpaid";

    private readonly string _claimType;
    private readonly string _payload;
    private readonly bool _rightsAssigned;
    
    /// <summary>
    /// Leaves merchant and terminal unset, so MerchantInformationSupplied is false for requests
    /// built this way.
    /// </summary>
    public EasyclaimTransactionRequest(string claimType, string payload, bool rightsAssigned, POSInformation posInformation)
    {
      _claimType = claimType;
      _payload = payload;
      _rightsAssigned = rightsAssigned;
      _posInformation = posInformation;
    }

     public EasyclaimTransactionRequest(string claimType, string merchantID, string terminalID, string payload, bool rightsAssigned, POSInformation posInformation)
    {
      _claimType = claimType;
      _merchantID = merchantID;
      _terminalID = terminalID;
      _payload = payload;
      _rightsAssigned = rightsAssigned;
      _posInformation = posInformation;
      // A terminal ID of "0" is replaced by the configured TerminalID, resolved from the IoC
      // container, which must already be initialised.
      if (terminalID == "0")
      {
        IMivolinConfigurationProvider config = IoC.Resolve<IMivolinConfigurationProvider>();
        _terminalID = config.TerminalID;
      }     
    }

    public override StartRequestType TransactionType
    {
      get
      {
        // Matching is exact and case-sensitive. Any other claim type, including null, falls back
        // to BulkBill.
        switch (_claimType)
        {
          case BULK_BILL:
            return StartRequestType.BulkBill;
          case FULLY_PAID:
            return StartRequestType.FullyPaid;
          case PART_PAID:
            return StartRequestType.PartPaid;
        }
        return StartRequestType.BulkBill;
      }
    }

    public override string RequestParameters
    {
      get
      {
        // For example, "bulkbill", true and payload "a b" give
        // "type=bulkbill&rightsAssigned=true&payload=a%20b". Only the payload is escaped, and a
        // null payload makes EscapeDataString throw.
        return string.Format("type={0}&rightsAssigned={1}&payload={2}", _claimType, _rightsAssigned.ToString().ToLower(), System.Uri.EscapeDataString(_payload));
      }
    }

    public override string Description
    {
      get { return "Medicare Easyclaim"; }
    }

    public override string CustomMessage
    {
      get { return ("Medicare Easyclaim request started"); }
    }

    public override string LogMessagePiece()
    {
      return string.Format("Rights Assigned: {0}", _rightsAssigned.ToString().ToLower());
    }
  }
}
