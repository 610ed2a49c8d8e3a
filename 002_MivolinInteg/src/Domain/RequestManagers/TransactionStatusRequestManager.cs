/*
 * Polls the integration server for one transaction's current state and maps the XML reply onto a
 * TransactionStatusResponse. ProcessRequest builds the URL and issues a GET through the web
 * request helper. It then copies each known node, the tip amount, any open question and every
 * receipt into the response. HTTP failures go through LookupError, which can use the not-found and
 * gone messages this class supplies.
 */
using System.Collections.Generic;
using System.Net;
using System.Xml;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public interface ITransactionStatusRequestManager : IRequestManager
    {
    }

    public class TransactionStatusRequestManager : RequestManager, ITransactionStatusRequestManager
    {
        public TransactionStatusRequestManager(IMivolinConfigurationProvider config, IWebRequestHelper webRequestHelper)
            : base(config, webRequestHelper)
        {
        }

        public override MivolinRequestType RequestType
        {
            get { return MivolinRequestType.TransactionStatus; }
        }

        /// <summary>
        /// The same service path as CancelRequestManager and SendInputRequestManager, so
        /// both Healthpoint kinds are read under healthpoint/claims. A failure is returned as a
        /// response with an Error, not thrown, as the screen just reads again on its next tick.
        /// </summary>
        public override Response ProcessRequest(Request request)
        {
            var serviceUrl = ServicePath(request.Transaction);
            // No separator is added between the server URL and the service path. For example, a
            // server URL ending in "/", the path "healthpoint/claims" and the ID "abc" give
            // "<server>/healthpoint/claims/abc?key=<terminal key>".
            var url = string.Format("{0}{1}/{2}?key={3}",
                _config.FullMivolinIntegrationServerUrl,
                serviceUrl,
                request.Transaction.ID,
                _config.TerminalKey
            );

            XmlDocument doc;
            try
            {
                // GetWebRequest waits at most 30 seconds and wraps any WebException, including a
                // 404 or 410 reply, in WebRequestException. A body that isn't valid XML throws
                // from LoadXml and is not caught here.
                doc = _webRequestHelper.GetWebRequest(url).GetResponseXml();
            }
            catch (WebRequestException webRequestException)
            {
                var error = LookupError(webRequestException);
                LogError(error.ErrorMessage);
                return new TransactionStatusResponse(error);
            }

            var response = new TransactionStatusResponse
            {
                Status = XmlResponseTransformer.AttributeOrNodeValue(doc, "//status"),
                Message = XmlResponseTransformer.AttributeOrNodeValue(doc, "//message"),
                Result = XmlResponseTransformer.AttributeOrNodeValue(doc, "//result"),
                AuthorisationCode = XmlResponseTransformer.AttributeOrNodeValue(doc, "//authorisationCode"),
                ReferenceNumber = XmlResponseTransformer.AttributeOrNodeValue(doc, "//referenceNumber"),
                CardType = XmlResponseTransformer.AttributeOrNodeValue(doc, "//cardType"),
                TipCompletionReference = XmlResponseTransformer.AttributeOrNodeValue(doc, "//tipCompletionReference"),
                ExtraData = XmlResponseTransformer.AttributeOrNodeValue(doc, "//extraData")
            };
            int tipAmount;
            // TipAmount is only set when the text parses as a whole number; otherwise it keeps its
            // default.
            if (int.TryParse(XmlResponseTransformer.AttributeOrNodeValue(doc, "//tipAmount"), out tipAmount)) response.TipAmount = tipAmount;

            // The answers are read relative to this question node, but the text comes from the
            // first //question/text anywhere in the document.
            var question = doc.SelectSingleNode("//question");
            if (question != null)
            {
                var answers = new List<string>();
                foreach (XmlNode answer in question.SelectNodes("answers/answer")) answers.Add(answer.InnerText);
                response.Question = new Question(XmlResponseTransformer.AttributeOrNodeValue(doc, "//question/text"), answers);
            }

            foreach (XmlElement receipt in doc.SelectNodes("//receipt"))
                response.Receipts.Add(new Receipt(receipt.InnerText, receipt.GetAttribute("signatureRequired").ToLower() == "true"));

            return response;
        }

        /// <summary>
        /// Only 404 and 410 get messages specific to transaction status.
        /// </summary>
        protected override Dictionary<HttpStatusCode, Error> GetRequestSpecificErrors(WebRequestException webRequestException)
        {
            return new Dictionary<HttpStatusCode, Error>
                       {
                           { HttpStatusCode.NotFound, new Error("Transaction not found") },
                           { HttpStatusCode.Gone, new Error("Transaction invalid") }
                       };
        }
    }
}
