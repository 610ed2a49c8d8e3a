/*
 * WebException subclass that records a web exception status, an HTTP status code and the response;
 * each constructor fills in what it knows. Anything not filled keeps its default: zero status
 * values or a null response.
 */
using System.Net;

namespace Mivolin.Integ.Domain
{
    public class WebRequestException : WebException
    {
        private readonly HttpStatusCode _httpStatus;
        private readonly WebExceptionStatus _webExceptionStatus;
        private readonly WebResponse _response;

        public WebRequestException(WebResponse response, HttpStatusCode httpStatus)
        {
            _response = response;
            _httpStatus = httpStatus;
            // A known HTTP status always comes with ProtocolError, as in the HttpStatusCode-only
            // constructor.
            _webExceptionStatus = WebExceptionStatus.ProtocolError;
        }

        public WebRequestException(WebException e)
        {
            _webExceptionStatus = e.Status;
            _response = e.Response;
            // The exact-type check means only a response of type HttpWebResponse itself supplies a
            // status code; otherwise it stays 0.
            if (e.Response != null && e.Response.GetType() == typeof(HttpWebResponse))
                _httpStatus = ((HttpWebResponse)e.Response).StatusCode;
        }

        public WebRequestException(WebExceptionStatus webExceptionStatus)
        {
            _webExceptionStatus = webExceptionStatus;
        }

        public WebRequestException(HttpStatusCode httpStatusCode)
        {
            _httpStatus = httpStatusCode;
            _webExceptionStatus = WebExceptionStatus.ProtocolError;
        }

        public WebResponse Response
        {
            get { return _response; }
        }

        public WebExceptionStatus GetWebExceptionStatus()
        {
            return _webExceptionStatus;
        }

        public HttpStatusCode GetHttpExceptionStatus()
        {
            return _httpStatus;
        }
    }
}
