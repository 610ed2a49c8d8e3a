namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    public class CompletionResponse : Response
    {
        public CompletionResponse(string result)
        {
            Result = result;
        }

        public CompletionResponse(Error error) : base(error)
        {
        }

        /// <summary>
        /// The server's answer, e.g. "APPROVED" or "DECLINED"; null when an error occurred.
        /// </summary>
        public string Result { get; private set; }
    }
}
