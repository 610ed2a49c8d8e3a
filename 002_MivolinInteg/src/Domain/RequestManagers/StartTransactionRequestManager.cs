/*
 * Starts a transaction on the integration server by posting its parameters to an endpoint chosen
 * by request type. Before any check, ProcessRequest writes to shared configuration: the request's
 * merchant and terminal when supplied, and details of the last transaction, so these persist even
 * if the call then fails. It then requires a terminal key and valid POS information, attaches
 * telemetry to the request, and posts with a long timeout and the request's extra headers. Web
 * failures are thrown as MivolinException and success returns Success. Later requests that read
 * merchant and terminal from configuration see the values saved here.
 */
using System;
using System.Net;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public class StartTransactionRequestManager: RequestManager, IStartTransactionRequestManager
    {
        /// <summary>
        /// Creates the telemetry that is attached to each request just before it is posted.
        /// </summary>
        private ITelemetryFactory _telemetryFactory;

        public StartTransactionRequestManager(ITelemetryFactory telemetryFactory, IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
			_telemetryFactory = telemetryFactory;
        }

        private bool TerminalKeySet
        {
            get { return !string.IsNullOrEmpty(_config.TerminalKey); }
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.StartTransaction; }  
        }

        public override Response ProcessRequest(Request request)
		{
            var startTransRequest = (TransactionRequest)request;

            SaveMidTidInConfigIfMultiMerchant(startTransRequest);
            SaveLastTransactionDetailToConfigIfTransactionIdPresent(startTransRequest);

            // This check runs after the configuration writes above, so a missing key still leaves
            // those writes in place.
            if (!TerminalKeySet) throw new MivolinConfigurationNotSetException();
            // POS information is optional; only information that is supplied and invalid is
            // rejected.
            if ((request.POSInformation != null) && (!request.POSInformation.Valid())) throw new MivolinException(new Error("POS Information supplied incorrect. ProductVendor, ProductName and ProductVersion must be supplied, and be less than 200 characters long."));

            var url = _config.FullMivolinIntegrationServerUrl;
            // Exact type comparisons are used, so a subclass of these request types falls through
            // to transactions. A HealthpointTransactionRequest with a type other than claim or
            // cancel also posts to transactions.
            if (startTransRequest.GetType() == typeof(EasyclaimTransactionRequest))
                url += "easyclaim";
            else if ((startTransRequest.GetType() == typeof(HealthpointTransactionRequest)) && (startTransRequest.TransactionType == StartRequestType.HealthpointClaim))
                url += "healthpoint/claims";
            else if ((startTransRequest.GetType() == typeof(HealthpointTransactionRequest)) && (startTransRequest.TransactionType == StartRequestType.HealthpointCancel))
                url += "healthpoint/cancellations";
            else 
                url += "transactions";

            try
            {
                // The body is the key, the transaction ID, then the request's own parameters:
                // key=K&transactionId=T1&<parameters>.
                var postData = string.Format("key={0}&transactionId={1}&{2}", _config.TerminalKey, startTransRequest.Transaction.ID, startTransRequest.RequestParameters);
				// Telemetry is set after the body is built and before the post, inside the try.
				request.Telemetry = _telemetryFactory.CreateTelemetry(request);
				_webRequestHelper.PostWebRequestLongTimeout(url, postData, request.ExtraHeaders);
            }
            catch (WebRequestException webRequestException)
            {
                throw new MivolinException(LookupError(webRequestException));
            }

            return Success();
		}

        public bool IsPrintingOnTerminalSetInConfig()
        {
            // The comparison against TERMINAL is exact and case-sensitive.
            return _config.PrinterType == "TERMINAL";
        }

        protected override Error GetErrorForNetworkException(WebExceptionStatus webExceptionStatus)
        {
            return new Error("Could not connect to Mivolin.", webExceptionStatus, ErrorSeverity.AskRetry);
        }

        protected override System.Collections.Generic.Dictionary<HttpStatusCode, Error> GetRequestSpecificErrors(WebRequestException webRequestException)
        {
            var errorsDictionary = new System.Collections.Generic.Dictionary<HttpStatusCode, Error>();

            var statusDescription = "Feature Not Implemented.";
            // When an HttpWebResponse is available, its status description replaces the default
            // message; otherwise Feature Not Implemented is kept.
            if ((webRequestException.Response != null) && (webRequestException.Response.GetType() == typeof(HttpWebResponse)))
                statusDescription = ((HttpWebResponse)webRequestException.Response).StatusDescription;
            // Only 501 is mapped here, and it is fatal.
            errorsDictionary.Add(HttpStatusCode.NotImplemented, new Error(statusDescription, ErrorSeverity.Fatal));

            return errorsDictionary;
        }

        private void SaveMidTidInConfigIfMultiMerchant(TransactionRequest transactionRequest)
        {
            if (transactionRequest.MerchantInformationSupplied)
            {
                _config.MerchantID = transactionRequest.MerchantID;
                _config.TerminalID = transactionRequest.TerminalID;
            }
        }

        private void SaveLastTransactionDetailToConfigIfTransactionIdPresent(TransactionRequest transactionRequest)
        {
            Type transactionType = transactionRequest.GetType();

            // Only standard and open-tab requests with a non-empty ID are recorded. Any other
            // type, or an empty ID, leaves the previous last-transaction details.
            if ((! string.IsNullOrEmpty(transactionRequest.Transaction.ID)) &&
                (
                  (transactionType == typeof(StandardTransactionRequest)) ||
                  (transactionType == typeof(OpenTabTransactionRequest))
                )
               )
            {
                _config.LastTransactionID = transactionRequest.Transaction.ID;
                if (transactionType == typeof (StandardTransactionRequest))
                {
                    _config.LastTransactionAmount = ((StandardTransactionRequest)transactionRequest).TransactionAmount.ToString();
                    _config.LastTransactionCashoutAmount = ((StandardTransactionRequest)transactionRequest).CashOutAmount.ToString();
                }
                else if (transactionType == typeof (OpenTabTransactionRequest))
                {
                    // For an open tab, the tab limit is stored as the amount and the cashout
                    // amount is left unchanged.
                    _config.LastTransactionAmount = ((OpenTabTransactionRequest) transactionRequest).TabLimit.ToString();
                }
                _config.LastTransactionType = transactionRequest.TransactionType.ToString();
            }
            // Runs on every call whatever the type, so the last error is cleared whenever a start
            // is attempted.
            _config.LastTransactionError = string.Empty;
        }


        public override void LogStartingRequest(Request request)
        {
            var startTransRequest = (TransactionRequest)request;
            var msg = string.Format("{0} Sending {1} request - TransID: {2}, {3}", MidTidForLog(request), startTransRequest.TransactionType, startTransRequest.Transaction.ID, startTransRequest.LogMessagePiece());

            _logger.Info(msg);
        }

        public override void LogCompleted(Response response, bool cancelled)
        {
            _logger.InfoFormat("Transaction started");
        }

        public override void LogError(string status, bool cancelled = false)
        {
            _logger.InfoFormat("Transaction not started: {0}", status);
        }

    }
}
