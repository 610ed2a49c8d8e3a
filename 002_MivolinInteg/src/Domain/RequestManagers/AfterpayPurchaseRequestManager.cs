/*
 * Overrides only the five members that differ from a refund: request type, path, body, response
 * parsing and error response. Everything else runs in AfterpayRefundRequestManager.
 */
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;
using Newtonsoft.Json;

namespace Mivolin.Integ.Domain.RequestManagers
{
    /// <summary>
    /// Sends an AfterpayPurchaseRequest to the gateway's purchase path the way a refund is sent:
    /// same headers, JSON body and error handling.
    /// </summary>
    public class AfterpayPurchaseRequestManager : AfterpayRefundRequestManager, IAfterpayPurchaseRequestManager
    {
        public AfterpayPurchaseRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.AfterpayPurchase; }
        }

        protected override string Path
        {
            get { return "/purchase"; }
        }

        protected override object Body(Request request)
        {
            // The cast throws InvalidCastException for any Request other than
            // AfterpayPurchaseRequest, so callers must pass that type.
            return ((AfterpayPurchaseRequest)request).Body;
        }

        protected override Response ReadResponse(string responseText)
        {
            // Newtonsoft.Json maps the JSON text onto AfterpayPurchaseResponse, so the inherited
            // logic receives the purchase response type.
            return JsonConvert.DeserializeObject<AfterpayPurchaseResponse>(responseText);
        }

        protected override Response ErrorResponse(Error error)
        {
            return new AfterpayPurchaseResponse(error);
        }
    }
}
