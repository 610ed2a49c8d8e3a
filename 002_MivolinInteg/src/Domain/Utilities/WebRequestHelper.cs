/*
 * Sends GET, POST and DELETE requests with HttpWebRequest and returns the reply body as an
 * IHttpResponse. Each public method is a thin wrapper that chooses a method, timeout, body,
 * content type and headers for the one private Send. Send writes the body and reads the reply to
 * the end. It turns WebException into WebRequestException so callers catch a single type.
 */
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace Mivolin.Integ.Domain.Utilities
{
    public class WebRequestHelper : IWebRequestHelper
    {
        /// <summary>
        /// Both values are in milliseconds: 30 seconds for ordinary calls and 2 minutes for the
        /// long-timeout posts.
        /// </summary>
        private const int TIMEOUT = 30000;
        private const int LONG_TIMEOUT = 120000;
        private const string FORM = "application/x-www-form-urlencoded";

        public IHttpResponse GetWebRequest(string url)
        {
            return Send("GET", url, TIMEOUT, null, null, null);
        }

        public IHttpResponse GetWebRequestNoTimeout(string url)
        {
            // Timeout.Infinite (-1) turns off both the connect timeout and the read/write timeout.
            return Send("GET", url, Timeout.Infinite, null, null, null);
        }

        public IHttpResponse PostWebRequest(string url, string postData)
        {
            // Plain posts are labelled form-urlencoded; postData is written as given, with no
            // encoding applied here.
            return Send("POST", url, TIMEOUT, postData, FORM, null);
        }

        public IHttpResponse PostWebRequestNoTimeout(string url, string postData)
        {
            return Send("POST", url, Timeout.Infinite, postData, FORM, null);
        }

        public IHttpResponse PostWebRequestLongTimeout(string url, string postData, NameValueCollection extraHeaders)
        {
            return Send("POST", url, LONG_TIMEOUT, postData, FORM, extraHeaders);
        }

        public IHttpResponse PostWebRequestLongTimeout(string url, string body, NameValueCollection extraHeaders, string contentType)
        {
            return Send("POST", url, LONG_TIMEOUT, body, contentType, extraHeaders);
        }

        public IHttpResponse DeleteWebRequest(string url)
        {
            return Send("DELETE", url, TIMEOUT, null, null, null);
        }

        /// <summary>
        /// The reply is read whole before returning, so the connection is always released.
        /// </summary>
        private static IHttpResponse Send(string method, string url, int timeout, string body, string contentType, NameValueCollection extraHeaders)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = timeout;
            // ReadWriteTimeout bounds reads and writes on the streams, which Timeout alone does
            // not cover.
            request.ReadWriteTimeout = timeout;
            if (extraHeaders != null)
                request.Headers.Add(extraHeaders);
            try
            {
                if (body != null)
                {
                    // ContentLength counts UTF-8 bytes, not characters, so "é" counts as 2.
                    var bytes = Encoding.UTF8.GetBytes(body);
                    request.ContentType = contentType;
                    request.ContentLength = bytes.Length;
                    using (var stream = request.GetRequestStream())
                        stream.Write(bytes, 0, bytes.Length);
                }
                // GetResponse throws WebException for error status codes such as 404 as well as
                // for network failures, so both reach the catch below.
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return new HttpResponse(reader.ReadToEnd());
            }
            catch (WebException e)
            {
                throw new WebRequestException(e);
            }
        }

        private class HttpResponse : IHttpResponse
        {
            private readonly string _text;

            public HttpResponse(string text)
            {
                _text = text;
            }

            public string GetResponseText()
            {
                return _text;
            }

            public XmlDocument GetResponseXml()
            {
                var document = new XmlDocument();
                // Each call parses the stored text again into a new document; malformed text
                // throws XmlException.
                document.LoadXml(_text);
                return document;
            }
        }
    }
}
