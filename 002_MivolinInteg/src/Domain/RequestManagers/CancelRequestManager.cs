/*
 * Cancels an in-flight transaction by sending an HTTP DELETE for it to the integration server. The
 * URL is the server base, the per-transaction service path, the transaction ID, and the terminal
 * key as a query value. Success returns the base Success response. A web failure is turned into an
 * Error and thrown as a MivolinException rather than returned.
 */
using System.Net;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class CancelRequestManager : RequestManager, ICancelRequestManager
    {
        public CancelRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.Cancel; }
        }

        /// <summary>
        /// The service path must match the one StartTransactionRequestManager started the
        /// transaction under; ServicePath gives the same one to the input and status requests.
        /// </summary>
        public override Response ProcessRequest(Request request)
        {
            var serviceUrl = ServicePath(request.Transaction);
            var url = string.Format("{0}{1}/{2}?key={3}",
                _config.FullMivolinIntegrationServerUrl,
                serviceUrl,
                request.Transaction.ID,
                _config.TerminalKey
            );

            try
            {
                // The reply body is ignored; only whether the DELETE raised a WebRequestException
                // matters.
                _webRequestHelper.DeleteWebRequest(url);
            }
            catch (WebRequestException webRequestException)
            {
                throw new MivolinException(LookupError(webRequestException));
            }

            return Success();
        }

        /// <summary>
        /// Each listed status carries Retry severity. A refused cancel (400), a transaction that
        /// can no longer be cancelled (409) or an invalid transaction (410) is reported as
        /// something the caller may try again.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<HttpStatusCode, Error> GetRequestSpecificErrors(WebRequestException webRequestException)
        {
            return new System.Collections.Generic.Dictionary<HttpStatusCode, Error>
            {
                { HttpStatusCode.BadRequest, new Error("Can't send cancel", ErrorSeverity.Retry) },
                { HttpStatusCode.Conflict, new Error("Transaction can't be cancelled", ErrorSeverity.Retry) },
                { HttpStatusCode.Gone, new Error("Transaction couldn't be cancelled, Transaction invalid", ErrorSeverity.Retry) }
            };
        }
    }
}
