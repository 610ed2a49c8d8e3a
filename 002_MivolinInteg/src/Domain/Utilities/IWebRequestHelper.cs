using System.Collections.Specialized;

namespace Mivolin.Integ.Domain.Utilities
{
    /// <summary>
    /// HTTP calls of the request managers. A failed call or an error status throws
    /// WebRequestException; form posts are application/x-www-form-urlencoded.
    /// </summary>
    public interface IWebRequestHelper
    {
        IHttpResponse GetWebRequest(string url);
        IHttpResponse GetWebRequestNoTimeout(string url);
        IHttpResponse PostWebRequest(string url, string postData);
        IHttpResponse PostWebRequestNoTimeout(string url, string postData);
        IHttpResponse PostWebRequestLongTimeout(string url, string postData, NameValueCollection extraHeaders);
        IHttpResponse PostWebRequestLongTimeout(string url, string body, NameValueCollection extraHeaders, string contentType);
        IHttpResponse DeleteWebRequest(string url);
    }
}
