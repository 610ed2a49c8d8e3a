/*
 * Models an Afterpay purchase. Merchant and terminal go to the Request base, while the request id,
 * merchant reference, pre-approval code and amount sit in an immutable nested body, and ToString
 * renders the whole request as JSON.
 */
using Newtonsoft.Json;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public class AfterpayPurchaseRequest : Request
  {
    /// <summary>
    /// The property names are lower camel case because Json.NET uses them as the JSON keys, so
    /// renaming one changes the serialized field name.
    /// </summary>
    public class AfterpayPurchaseRequestBody
    {
      private readonly string _requestId;
      private readonly string _merchantReference;
      private readonly string _preApprovalCode;
      /// <summary>
      /// Held in whole cents, so 12.34 dollars is stored as 1234.
      /// </summary>
      private readonly long   _amountInCents;

      public string requestId
      {
        get { return _requestId; }
      }

      public string merchantReference
      {
        get { return _merchantReference; }
      }

      public string preApprovalCode
      {
        get { return _preApprovalCode; }
      }

      public long amountInCents
      {
        get { return _amountInCents; }
      }

      public AfterpayPurchaseRequestBody(string requestId, string merchantReference, string preApprovalCode, long amountInCents){
        _requestId        = requestId;
        _merchantReference=merchantReference;
        _preApprovalCode  =preApprovalCode;
        _amountInCents    =amountInCents;
      }

    }

    private readonly string _integrationKey;
    private readonly AfterpayPurchaseRequestBody _body;

    public AfterpayPurchaseRequest(string merchantId, string terminalId, string requestId, string merchantReference, string preApprovalCode, long amountInCents) :base(merchantId, terminalId)
    {
      _body = new AfterpayPurchaseRequestBody(requestId, merchantReference, preApprovalCode, amountInCents);
    }

    public AfterpayPurchaseRequestBody Body
    {
      get { return _body; }
    }

    /// <summary>
    /// Json.NET serializes public readable properties by default, so the output holds Body together
    /// with the properties inherited from Request, such as MerchantID and TerminalID.
    /// </summary>
    public override string ToString() {
      return JsonConvert.SerializeObject(this);
    }

  }
}
