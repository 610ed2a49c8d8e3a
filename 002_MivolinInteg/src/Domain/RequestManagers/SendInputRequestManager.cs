/*
 * Forwards a value the user entered to a running transaction by posting it to that transaction's
 * input endpoint. The URL uses ServicePath, as cancel does, plus the transaction ID, and the body
 * carries the terminal key and the escaped input. The post has no timeout, a web failure is thrown
 * as MivolinException, and success returns an empty Response.
 */
using System.Net;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class SendInputRequestManager : RequestManager, ISendInputRequestManager
    {
        public SendInputRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.Input; }
        }

        public override Response ProcessRequest(Request request) {
            var inputReq = (SendInputRequest)request;

            var serviceUrl = ServicePath(request.Transaction);
            var url = string.Format("{0}{1}/{2}/input",
                _config.FullMivolinIntegrationServerUrl,
                serviceUrl,
                inputReq.Transaction.ID
            );

            // EscapeDataString stops characters such as & and = in the input from splitting the
            // form body, so a&b is sent as a%26b. The key is inserted as is.
            var postData = string.Format("key={0}&input={1}", _config.TerminalKey, System.Uri.EscapeDataString(inputReq.InputValue));

            try
            {
                _webRequestHelper.PostWebRequestNoTimeout(url, postData);
            }
            catch (WebRequestException webRequestException)
            {
                throw new MivolinException(LookupError(webRequestException));
            }

            return new Response();
        }

        /// <summary>
        /// Only Gone (410) has a specific message here, with Retry severity.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<HttpStatusCode, Error> GetRequestSpecificErrors(WebRequestException webRequestException)
        {
            return new System.Collections.Generic.Dictionary<HttpStatusCode, Error>
                       {
                           { HttpStatusCode.Gone, new Error("Couldn't send input - transaction invalid", ErrorSeverity.Retry) }
                       };
        }

        public override void LogStartingRequest(Request request)
        {
            var inputReq = (SendInputRequest) request;
            // The raw, unescaped input value is written to the log.
            _logger.InfoFormat("{0} Sending Input request - '{1}'", MidTidTransactionForLog(request), inputReq.InputValue);
        }
    }
}
