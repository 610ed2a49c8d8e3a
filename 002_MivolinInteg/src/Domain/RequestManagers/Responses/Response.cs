namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    /// <summary>
    /// What a request manager returns; a response made from an Error reports ErrorOccurred.
    /// </summary>
    public class Response
    {
        public Response()
        {
        }

        public Response(Error error)
        {
            Error = error;
        }

        public Error Error { get; private set; }

        public bool ErrorOccurred
        {
            get { return Error != null; }
        }
    }
}
