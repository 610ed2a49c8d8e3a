/*
 * Models an Afterpay refund against an existing order. Merchant and terminal go to the Request
 * base, while the request id, merchant reference, order id and cent amount are fixed in a nested
 * body, and ToString yields JSON.
 */
using Newtonsoft.Json;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
    public class AfterpayRefundRequest : Request
  {
    /// <summary>
    /// Read-only after construction. Its lower-case property names become the JSON keys when
    /// serialized.
    /// </summary>
    public class AfterpayRefundRequestBody
    {
      private readonly string _requestId;
      private readonly string _merchantReference;
      private readonly string _orderId;
      private readonly long   _amountInCents;

      public string requestId
      {
        get { return _requestId; }
      }

      public string merchantReference
      {
        get { return _merchantReference; }
      }

      public string orderId
      {
        get { return _orderId; }
      }

      public long amountInCents
      {
        get { return _amountInCents; }
      }

      public AfterpayRefundRequestBody(string requestId, string merchantReference, string orderId, long amountInCents){
        _requestId = requestId;
        _merchantReference=merchantReference;
        _orderId =orderId;
        _amountInCents=amountInCents;
      }

    }

    private readonly string _integrationKey;
    private readonly AfterpayRefundRequestBody _body;

    public AfterpayRefundRequest(string merchantId, string terminalId, string requestId, string merchantReference, string orderId, long amountInCents) :base(merchantId, terminalId)
    {
      _body = new AfterpayRefundRequestBody(requestId, merchantReference, orderId, amountInCents);
    }

    public AfterpayRefundRequestBody Body
    {
      get { return _body; }
    }

    /// <summary>
    /// Serializes through Json.NET, so the public properties inherited from Request appear beside
    /// Body.
    /// </summary>
    public override string ToString() {
      return JsonConvert.SerializeObject(this);
    }
  }
}
