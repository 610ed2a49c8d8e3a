using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using log4net;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    /// <summary>
    /// Base of every request manager: runs a request on a BackgroundWorker with logging around it
    /// and turns failed HTTP calls into Errors.
    /// </summary>
    public abstract class RequestManager : IRequestManager
    {
        private const string GENERAL_ERROR_MESSAGE = "A System Error has occurred – please contact Mivolin Support on 1300 000 000.";

        protected readonly IMivolinConfigurationProvider _config;
        protected readonly IWebRequestHelper _webRequestHelper;
        protected ILog _logger = new LogProvider().Logger;

        protected RequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
        {
            _config = config;
            _webRequestHelper = webRequestHelper;
        }

        public abstract MivolinRequestType RequestType { get; }

        public abstract Response ProcessRequest(Request request);

        /// <summary>
        /// DoWork handler: e.Argument is the Request and e.Result gets its Response. Exceptions go on
        /// to the worker; a cancel asked for meanwhile is noted in the logs.
        /// </summary>
        public void InitiateRequest(object sender, DoWorkEventArgs e)
        {
            var request = (Request)e.Argument;
            var worker = sender as BackgroundWorker;
            LogStartingRequest(request);
            try
            {
                var response = ProcessRequest(request);
                LogCompleted(response, worker != null && worker.CancellationPending);
                e.Result = response;
            }
            catch (MivolinException mivolinException)
            {
                LogError(mivolinException.Error.ErrorMessage, worker != null && worker.CancellationPending);
                throw;
            }
        }

        /// <summary>
        /// Where a started transaction is read, answered and cancelled: easyclaim, healthpoint/claims
        /// (both Healthpoint kinds) or transactions.
        /// </summary>
        protected static string ServicePath(Transaction transaction)
        {
            if (transaction.IsEasyclaim) return "easyclaim";
            return transaction.IsHealthpoint ? "healthpoint/claims" : "transactions";
        }

        protected Response Success()
        {
            return new Response();
        }

        /// <summary>
        /// The request's own map first, then the general one; any other status gets a general
        /// error. Failures without an HTTP status (no connection, timeout) go through
        /// GetErrorForNetworkException. The error carries the HTTP status.
        /// </summary>
        protected Error LookupError(WebRequestException webRequestException)
        {
            var status = webRequestException.GetHttpExceptionStatus();
            if (status == 0)
                return GetErrorForNetworkException(webRequestException.GetWebExceptionStatus());

            Error error;
            if (!GetRequestSpecificErrors(webRequestException).TryGetValue(status, out error) && !GeneralErrors().TryGetValue(status, out error))
                error = new Error(GENERAL_ERROR_MESSAGE);
            error.HttpStatusCode = status;
            return error;
        }

        private static Dictionary<HttpStatusCode, Error> GeneralErrors()
        {
            return new Dictionary<HttpStatusCode, Error>
                       {
                           { HttpStatusCode.Forbidden, new Error("The terminal key is invalid. Please pair with the terminal again.") },
                           { HttpStatusCode.NotFound, new Error("The terminal was not found. Please check the merchant and terminal IDs.") },
                           { HttpStatusCode.ServiceUnavailable, new Error("Mivolin is unavailable. Please try again later.", ErrorSeverity.AskRetry) },
                           { HttpStatusCode.GatewayTimeout, new Error("A response was not received from the terminal.", ErrorSeverity.AskRetry) }
                       };
        }

        protected virtual Dictionary<HttpStatusCode, Error> GetRequestSpecificErrors(WebRequestException webRequestException)
        {
            return new Dictionary<HttpStatusCode, Error>();
        }

        protected virtual Error GetErrorForNetworkException(WebExceptionStatus webExceptionStatus)
        {
            return new Error("Could not connect to Mivolin.", webExceptionStatus, ErrorSeverity.Retry);
        }

        public virtual void LogStartingRequest(Request request)
        {
            _logger.InfoFormat("{0} Sending {1} request", MidTidTransactionForLog(request), RequestType);
        }

        public virtual void LogCompleted(Response response, bool cancelled)
        {
            _logger.InfoFormat("{0} Received (200){1}", RequestType, cancelled ? ", but was disregarded by a cancel request." : string.Empty);
        }

        public virtual void LogError(string status, bool cancelled = false)
        {
            _logger.InfoFormat("{0} Received Error: {1}{2}", RequestType, status, cancelled ? ", but was disregarded by a cancel request." : string.Empty);
        }

        /// <summary>
        /// e.g. "[MID: 123, TID: 456]", from the request when it supplies both, else from config.
        /// </summary>
        protected string MidTidForLog(Request request)
        {
            var supplied = request.MerchantInformationSupplied;
            return string.Format("[MID: {0}, TID: {1}]", supplied ? request.MerchantID : _config.MerchantID, supplied ? request.TerminalID : _config.TerminalID);
        }

        protected string MidTidTransactionForLog(Request request)
        {
            return string.Format("{0} [TransID: {1}]", MidTidForLog(request), request.Transaction == null ? null : request.Transaction.ID);
        }
    }
}
