/*
 * Pairs the POS with a terminal by requesting a key from the integration server under the
 * configured POS name, and returns that key in a PairingResponse. The GET uses no timeout, so the
 * call waits until the server answers or the connection fails. Web failures are mapped to
 * user-facing messages and thrown as MivolinException. Completed pairings are logged with the key
 * masked.
 */
using System.Net;
using System.Xml;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class PairingRequestManager : RequestManager, IPairingRequestManager
    {
        public PairingRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.Pairing; }
        }

        public override Response ProcessRequest(Request request)
        {
			// The key path is appended directly to the base URL, so the base must already end with
			// its own separator.
			var url = string.Format("{0}key?posname={1}", _config.FullMivolinIntegrationServerUrl, _config.PosName);

            IHttpResponse httpResponse;
            XmlDocument xmlDocument;
            try
            {
                httpResponse = _webRequestHelper.GetWebRequestNoTimeout(url);
                xmlDocument = httpResponse.GetResponseXml();
            }
            catch (WebRequestException webRequestException)
            {
                throw new MivolinException(LookupError(webRequestException));
            }

            // Parsing happens outside the try so that only web failures are mapped to Mivolin
            // errors.
            var pairingKey = XmlResponseTransformer.AttributeOrNodeValue(xmlDocument, "//result");  
            return new PairingResponse(pairingKey);
        }

        protected override System.Collections.Generic.Dictionary<HttpStatusCode, Error> GetRequestSpecificErrors(WebRequestException webRequestException)
        {
	        const string genericErrorMessage = "A System Error has occurred – please contact Mivolin Support on 1300 000 000.";

            // Statuses with no specific cause share the generic support message. 403, 409 and 504
            // get messages that tell the user what went wrong, and Accepted (202) also maps to the
            // generic message.
            return new System.Collections.Generic.Dictionary<HttpStatusCode, Error>
                       {
                           {HttpStatusCode.Accepted, new Error(genericErrorMessage)},
                           {HttpStatusCode.BadRequest, new Error(genericErrorMessage)},
                           {
                               HttpStatusCode.Forbidden,
                               new Error("This version of the TTA has not yet been approved by Mivolin. Please contact Mivolin Support on 1300 000 000.")
                           },
                           { HttpStatusCode.NotFound, new Error(genericErrorMessage) },
                           { HttpStatusCode.Conflict, new Error("Two or more systems tried to pair with this terminal at the same time. Please try again.")},
                           { HttpStatusCode.GatewayTimeout, new Error("The terminal did not send the key in time.") },
                           { HttpStatusCode.InternalServerError, new Error(genericErrorMessage) }
                       };
        }

        public override void LogStartingRequest(Request request)
        {
            _logger.InfoFormat("{0} Sending {1} request", MidTidForLog(request), RequestType);
        }

        public override void LogCompleted(Response response, bool cancelled)
        {
            // The cast requires the PairingResponse produced by this manager's ProcessRequest.
            var pairingResponse = (PairingResponse)response;
            _logger.InfoFormat("Pairing Received (200) - Key: {0}", elide(pairingResponse.Key));
        }

        /// <summary>
        /// Masks a pairing key for logs by keeping two characters at each end, so abcdefg becomes
        /// ab***fg. Keys shorter than five characters are fully starred (abcd gives ****), and null
        /// gives an empty string, so short keys reveal nothing.
        /// </summary>
        private string elide(string pairingKey)
        {
            if (pairingKey == null || pairingKey.Length < 5)
            {
                return new string('*', pairingKey == null ? 0 : pairingKey.Length);
            }
            var elided = pairingKey.Substring(0, 2);
            // The loop runs Length minus four times, adding one star per hidden middle character.
            for (int i = 2; i < pairingKey.Length-2; i++)
            {
                elided += "*";
            }
            return elided + pairingKey.Substring(pairingKey.Length-2);
        }
    }
}
