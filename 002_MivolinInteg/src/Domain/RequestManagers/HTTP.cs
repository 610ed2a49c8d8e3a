namespace Mivolin.Integ.Domain.RequestManagers
{
    /// <summary>
    /// HTTP verbs a request names for itself, e.g. CompletionRequest.HTTPRequestType.
    /// </summary>
    public static class HTTP
    {
        public const string GET = "GET";
        public const string POST = "POST";
        public const string DELETE = "DELETE";
    }
}
