/*
 * Sends a completion step for an earlier transaction, identified by a completion reference, either
 * as a form POST or as a DELETE, and reads one result value from the XML reply. The request
 * chooses the HTTP verb, the URL subfolder, the form field prefix and the XPath of the result, so
 * one manager serves several completion kinds. The request type used for logging is copied from
 * each request into a field, so it reflects the most recent call. Web failures are logged and
 * returned inside a CompletionResponse instead of thrown.
 */
using System;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class CompletionRequestManager : RequestManager, ICompletionRequestManager
    {
        /// <summary>
        /// Holds the type of the request being processed or most recently processed. RequestType
        /// returns the enum default until the first ProcessRequest call sets it.
        /// </summary>
        private MivolinRequestType _requestType;

        public CompletionRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return _requestType; }
        }

        public override Response ProcessRequest(Request request)
        {
            var completionRequest = (CompletionRequest) request;
            _requestType = completionRequest.RequestType;

            LogCompletionRequest(completionRequest);

            var merchantId = _config.MerchantID;
            var terminalId = _config.TerminalID;

            // A merchant and terminal supplied on the request replace the configured pair for this
            // URL only; configuration itself is not changed.
            if (completionRequest.MerchantInformationSupplied)
            {
                merchantId = completionRequest.MerchantID;
                terminalId = completionRequest.TerminalID;
            }

            // Builds terminalsURL/merchant/terminal/subfolder/reference, for example
            // .../M1/T1/sub/REF1 with merchant M1, terminal T1, subfolder sub and reference REF1.
            var url = string.Format("{0}/{1}/{2}/{3}/{4}",
                _config.IntegrationServerTerminalsURL,
                merchantId,
                terminalId,
                completionRequest.SubFolder,
                completionRequest.CompletionReference);

            try
            {
                IHttpResponse httpResponse;
                if (completionRequest.HTTPRequestType == HTTP.POST)
                {
                    // The field name is the lower-cased short description joined to Amount. A
                    // short description of Refund with amount 25 gives refundAmount=25&key=... as
                    // the body.
                    var postData = string.Format("{0}Amount={1}&key={2}", completionRequest.ShortDescription.ToLower(),
                        completionRequest.Amount, _config.TerminalKey);
                    httpResponse = _webRequestHelper.PostWebRequest(url, postData);
                }
                else
                {
                    // Any verb other than POST falls through to DELETE. The key goes in the query
                    // string because there is no body.
                    httpResponse = _webRequestHelper.DeleteWebRequest(string.Format("{0}?key={1}", url, _config.TerminalKey));
                }

                // ResultXPath selects the attribute or node whose value becomes the response
                // result.
                var completionResponse = new CompletionResponse(XmlResponseTransformer.AttributeOrNodeValue(httpResponse.GetResponseXml(), completionRequest.ResultXPath));

                LogCompletionSuccess(completionRequest, completionResponse.Result);

                return completionResponse;
            }
            catch (WebRequestException webRequestException)
            {
                var error = LookupError(webRequestException);
                
                LogError(error.StatusCode);

                return new CompletionResponse(error);

            }
        }

        private void LogCompletionRequest(CompletionRequest completionRequest)
        {
            this._logger.InfoFormat("Sending request for {0} - Completion Reference: {1}, Amount: {2}",
                completionRequest.Description, completionRequest.CompletionReference, completionRequest.Amount);
        }

        private void LogCompletionSuccess(CompletionRequest completionRequest, string result)
        {
            this._logger.InfoFormat("{0} request was successful (200) - Completion Reference: {1}, Amount: {2}, Result: {3}",
                completionRequest.Description, completionRequest.CompletionReference, completionRequest.Amount, result);
        }
    }
}
