/*
 * Asks the integration server to settle a terminal's business day on demand and reports the
 * server's settlement result. The URL is built from the terminals URL, the merchant and terminal
 * (from the request when supplied, otherwise from configuration), the manualSettlement path and
 * the terminal key, and the POST has an empty body. The XML reply is read into business day,
 * result and message. A web failure is logged and returned as a SettlementResponse holding the
 * error.
 */
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class ManualSettlementRequestManager : RequestManager, IManualSettlementRequestManager
    {
        public ManualSettlementRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.ManualSettlement; }
        }

        public override Response ProcessRequest(Request request)
        {
            LogManualSettlementRequest();

            var merchantId = _config.MerchantID;
            var terminalId = _config.TerminalID;

            if (request.MerchantInformationSupplied)
            {
                merchantId = request.MerchantID;
                terminalId = request.TerminalID;
            }

            // The trailing slash here is what separates the terminal ID from manualSettlement on
            // the next line, giving .../M1/T1/manualSettlement?key=...
            var serviceUrl = string.Format("{0}/{1}/{2}/",
                _config.IntegrationServerTerminalsURL,
                merchantId,
                terminalId);
			var url = string.Format("{0}manualSettlement?key={1}", serviceUrl, _config.TerminalKey);

            var doc = new System.Xml.XmlDocument();
            
            try
            {
                var httpResponse = _webRequestHelper.PostWebRequest(url, string.Empty);
                doc = httpResponse.GetResponseXml();

                // Each XPath starts with //, so each value is taken from a matching element
                // anywhere in the document.
                var settlementResponse = new SettlementResponse(
                                                    XmlResponseTransformer.AttributeOrNodeValue(doc, "//currentTerminalBusinessDay"),
                                                    XmlResponseTransformer.AttributeOrNodeValue(doc, "//result"),
                                                    XmlResponseTransformer.AttributeOrNodeValue(doc, "//message"));
                
                LogManualSettlementSuccess(settlementResponse);
                return settlementResponse;
            }
            catch (WebRequestException webRequestException)
            {
                var error = LookupError(webRequestException);
                var response = new SettlementResponse(error);

                LogError(error.StatusCode);
                return response;
            }
        }

        private void LogManualSettlementRequest()
        {
            this._logger.InfoFormat("Sending request for manual settlement");
        }

        private void LogManualSettlementSuccess(SettlementResponse settlementResponse)
        {
            this._logger.InfoFormat("Manual settlement request was successful (200) - Current Business Day: {0}, Settlement Result: {1}, Message: {2}",
                settlementResponse.CurrentTerminalBusinessDay, settlementResponse.Result, settlementResponse.Message);
        }
    }
}
