namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    public class ReconciliationReportResponse : Response
    {
        public ReconciliationReportResponse(string text)
        {
            Text = text;
        }

        public ReconciliationReportResponse(Error error) : base(error)
        {
        }

        /// <summary>
        /// The report as the server sent it, in the requested format.
        /// </summary>
        public string Text { get; private set; }
    }
}
