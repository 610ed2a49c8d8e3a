/*
 * Queries the integration server for the paired terminal's details using the terminal key, and
 * returns its name with the merchant and terminal IDs. Only the name comes from the XML reply. The
 * merchant and terminal IDs are read from configuration, which StartTransactionRequestManager may
 * have updated from a request carrying its own merchant information. Web failures are mapped to
 * the messages below and thrown as MivolinException.
 */
using System.Net;
using System.Xml;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class TerminalInformationRequestManager : RequestManager, ITerminalInfomationRequestManager
    {
        public TerminalInformationRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.TerminalInformation; }
        }

        public override Response ProcessRequest(Request request)
        {
           var url = string.Format("{0}?key={1}", _config.FullMivolinIntegrationServerUrl, _config.TerminalKey);
            IHttpResponse httpResponse;
            XmlDocument xmlDocument;
            try
            {
                httpResponse = _webRequestHelper.GetWebRequest(url);
                xmlDocument = httpResponse.GetResponseXml();
            }
            catch (WebRequestException webRequestException)
            {
                throw new MivolinException(LookupError(webRequestException));
            }

            // AttributeOrNodeValue runs outside the try, so any exception it raises is not mapped
            // by LookupError.
            return new TerminalInformationResponse(XmlResponseTransformer.AttributeOrNodeValue(xmlDocument, "//name"), _config.MerchantID, _config.TerminalID);
        }

        protected override System.Collections.Generic.Dictionary<HttpStatusCode, Error> GetRequestSpecificErrors(WebRequestException webRequestException)
        {
	        const string genericErrorMessage = "A System Error has occurred – please contact Mivolin Support on 1300 000 000.";

            // 403 means the stored key was rejected and 504 means the terminal did not answer; the
            // other statuses share the generic support message.
            return new System.Collections.Generic.Dictionary<HttpStatusCode, Error>
					   {
						   { HttpStatusCode.Accepted, new Error(genericErrorMessage) },
						   { HttpStatusCode.BadRequest, new Error(genericErrorMessage) },
						   { HttpStatusCode.Forbidden, new Error("The message key is invalid.") },
						   { HttpStatusCode.NotFound, new Error(genericErrorMessage) },
                           { HttpStatusCode.GatewayTimeout, new Error("A response was not received from the terminal.") },
						   { HttpStatusCode.InternalServerError, new Error(genericErrorMessage) }
					   };
        }

        public override void LogStartingRequest(Request request)
        {
            _logger.InfoFormat("{0} Sending {1} request", MidTidForLog(request), RequestType);
        }

        public override void LogCompleted(Response response, bool cancelled)
        {
            // The cast requires the TerminalInformationResponse produced by ProcessRequest.
            var terminfoResponse = (TerminalInformationResponse)response;
            _logger.InfoFormat("TerminalInformation Received (200) - Terminal Name: {0}", terminfoResponse.TerminalName);
        }

    }
}
