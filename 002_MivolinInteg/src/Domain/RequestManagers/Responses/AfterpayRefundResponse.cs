namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    /// <summary>
    /// Read from the gateway's JSON ({"receipt","referenceNumber","extraData"}), or made from an
    /// Error.
    /// </summary>
    public class AfterpayRefundResponse : Response
    {
        public AfterpayRefundResponse()
        {
        }

        public AfterpayRefundResponse(Error error) : base(error)
        {
        }

        public string Receipt { get; set; }
        public string ReferenceNumber { get; set; }
        public string ExtraData { get; set; }
    }
}
