namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    /// <summary>
    /// Read from the gateway's JSON ({"orderId","receipt","referenceNumber","extraData"}), or made
    /// from an Error.
    /// </summary>
    public class AfterpayPurchaseResponse : Response
    {
        public AfterpayPurchaseResponse()
        {
        }

        public AfterpayPurchaseResponse(Error error) : base(error)
        {
        }

        public string OrderId { get; set; }
        public string Receipt { get; set; }
        public string ReferenceNumber { get; set; }
        public string ExtraData { get; set; }
    }
}
