/*
 * Posts a refund request as JSON to the refund gateway and returns the deserialized reply, or an
 * error response built from a failed web call. ProcessRequest fixes the order: serialize the body,
 * add merchant, terminal, key and timezone headers from configuration, post, then read the reply
 * text. Path, Body, ReadResponse and ErrorResponse are virtual hooks it calls, so a subclass can
 * change the route, payload and response type while reusing that flow. Web request failures are
 * caught, logged by status and returned inside a response; other exceptions propagate.
 */
using System.Collections.Specialized;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;
using Newtonsoft.Json;
using System;
using System.Net;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class AfterpayRefundRequestManager : RequestManager, IAfterpayRefundRequestManager
    {
        public AfterpayRefundRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.AfterpayRefund; }
        }

        public override Response ProcessRequest(Request request)
        {
            try
            {
                // Body supplies the payload object; its cast throws before any header or network
                // work happens.
                var bodyJson = JsonConvert.SerializeObject(Body(request));
                var additionalHeaders = new NameValueCollection(3);
                additionalHeaders.Add("Mivolin-Mid", _config.MerchantID);
                additionalHeaders.Add("Mivolin-Tid", _config.TerminalID);
                additionalHeaders.Add("Mivolin-Integration-Key", _config.TerminalKey);
                // The zzz format writes the local machine's current UTC offset as hours and
                // minutes, for example +10:00.
                additionalHeaders.Add("Mivolin-User-Timezone-Offset", string.Format("{0:zzz}", DateTime.Now));

                // Uses the long-timeout post. The URL is the gateway base from configuration
                // followed by Path, so it ends in /refund unless a subclass overrides Path.
                var httpResponse = _webRequestHelper.PostWebRequestLongTimeout(_config.AfterpayGatewayBaseURL + Path, bodyJson, additionalHeaders, "application/json");
                // Only the response text is read here, and it must deserialize into the refund
                // response type. A malformed body throws outside the catch.
                return ReadResponse(httpResponse.GetResponseText());
            }
            catch (WebRequestException webRequestException)
            {
                // The error is logged by its StatusCode and handed back inside a response rather
                // than thrown, so callers must check the response for failure.
                var error = LookupError(webRequestException);
                var response = ErrorResponse(error);

                LogError(error.StatusCode);
                return response;
            }
        }

        protected virtual string Path
        {
            get { return "/refund"; }
        }

        /// <summary>
        /// The cast assumes the caller only routes AfterpayRefundRequest here; any other Request
        /// type throws InvalidCastException, which ProcessRequest does not handle.
        /// </summary>
        protected virtual object Body(Request request)
        {
            return ((AfterpayRefundRequest)request).Body;
        }

        protected virtual Response ReadResponse(string responseText)
        {
            return JsonConvert.DeserializeObject<AfterpayRefundResponse>(responseText);
        }

        protected virtual Response ErrorResponse(Error error)
        {
            return new AfterpayRefundResponse(error);
        }

        /// <summary>
        /// Connection-level failures get AskRetry severity, and the web exception status is kept on
        /// the error.
        /// </summary>
        protected override Error GetErrorForNetworkException(WebExceptionStatus webExceptionStatus)
        {
            return new Error("Could not connect to Mivolin.", webExceptionStatus, ErrorSeverity.AskRetry);
        }

        protected override System.Collections.Generic.Dictionary<HttpStatusCode, Error> GetRequestSpecificErrors(WebRequestException webRequestException)
        {
            var errors = new System.Collections.Generic.Dictionary<HttpStatusCode, Error>();
            var errorResponse = AfterpayErrorResponse.FromWebRequestException(webRequestException);

            // One entry is built per failure, keyed by the status this exception actually carried.
            // Any HTTP status the gateway returns therefore maps to a fatal error whose message
            // comes from the gateway's error body.
            var error = new Error(errorResponse.ErrorMessage, webRequestException.GetWebExceptionStatus(), ErrorSeverity.Fatal);
            error.HttpStatusCode = webRequestException.GetHttpExceptionStatus();
            errors[error.HttpStatusCode] = error;
                
            return errors;
        }
        
        public override void LogStartingRequest(Request request)
        {
            _logger.InfoFormat("Sending {0} Request: {1}", RequestType, request);
        }

        public override void LogCompleted(Response response, bool cancelled)
        {
            // In this method "cancelled" marks a response that carries an error.
            _logger.InfoFormat("{0} Received (200){1}", RequestType, (cancelled ? ", but error occured: " + response.Error.ErrorMessage  : string.Empty));
        }
        
        public override void LogError(string status, bool cancelled = false)
        {
            // When cancelled is true, the message adds that the error was ignored because a cancel
            // request arrived.
            _logger.InfoFormat("{0} Request Received Error: {1}{2}", RequestType, status, (cancelled ? ", but was disregarded by a cancel request." : string.Empty));
        }
    }
}
