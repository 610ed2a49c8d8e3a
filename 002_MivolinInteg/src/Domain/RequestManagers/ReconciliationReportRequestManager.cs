/*
 * Fetches a reconciliation report for a terminal and returns its raw text in a
 * ReconciliationReportResponse. The report request supplies the path after the terminal and may
 * supply its own merchant and terminal to replace the configured ones. The terminal key is
 * appended to the URL. Success and failure are both logged, and a web failure is returned as a
 * response carrying the error rather than thrown.
 */
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class ReconciliationReportRequestManager : RequestManager, IReconciliationReportingRequestManager
    {
        public ReconciliationReportRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.ReconciliationReport; }
        }

        public override Response ProcessRequest(Request request)
        {
            var reportRequest = (ReconciliationReportRequest)request;

            LogReconciliationReportRequest(reportRequest);

            var merchantId = _config.MerchantID;
            var terminalId = _config.TerminalID;

            if (reportRequest.MerchantInformationSupplied)
            {
                merchantId = reportRequest.MerchantID;
                terminalId = reportRequest.TerminalID;
            }

            // The key is joined with & rather than ?, so the path from GetRequestPath must already
            // contain a query string for the key to land in it.
            var url = string.Format("{0}/{1}/{2}/{3}&key={4}",
                                            _config.IntegrationServerTerminalsURL,
                                            merchantId,
                                            terminalId,
                                            reportRequest.GetRequestPath(),
                                            _config.TerminalKey);

            try
            {
                var httpResponse = _webRequestHelper.GetWebRequest(url);
                // The body is kept as text and not parsed, so any report format passes through
                // unchanged.
                var reconciliationReportResponse = new ReconciliationReportResponse(httpResponse.GetResponseText());
                LogReconciliationReportSuccess(reportRequest);
                return reconciliationReportResponse;
            }
            catch (WebRequestException webRequestException)
            {
                var error = LookupError(webRequestException);

                LogError(error.StatusCode);

                return new ReconciliationReportResponse(error);
            }
        }

        private void LogReconciliationReportRequest(ReconciliationReportRequest reportRequest)
        {
            // RequestType and ReportType are printed side by side with no space, forming one
            // label.
            _logger.InfoFormat("Sending request for {0}{1} for {2} in the '{3}' format",
                                            RequestType,
                                            reportRequest.ReportType,
                                            reportRequest.yyyyMMdd,
                                            reportRequest.Format);
        }

        private void LogReconciliationReportSuccess(ReconciliationReportRequest reportRequest)
        {
            _logger.InfoFormat("{0}{1} Report Received (200) for {2}",
                                            RequestType,
                                            reportRequest.ReportType,
                                            reportRequest.yyyyMMdd);
        }

        /// <summary>
        /// One-argument LogError calls inside this class resolve to this private method rather than
        /// to an inherited LogError, so errors here use this message format.
        /// </summary>
        private void LogError(string status)
        {
            _logger.InfoFormat("{0} Received Error: {1}", RequestType, status);
        }
    }
}
