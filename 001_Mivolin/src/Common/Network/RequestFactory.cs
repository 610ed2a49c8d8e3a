/*
 * Builds the GET requests the downloaders use; BasicXMLRequest starts from BasicRequest and only
 * adds an Accept header asking for XML.
 */
using System.Net;

namespace Mivolin.Common.Network
{
    public class RequestFactory : IRequestFactory
    {
        public HttpWebRequest BasicXMLRequest(string url)
        {
            var request = BasicRequest(url);
            request.Accept = "application/xml";
            return request;
        }

        public HttpWebRequest BasicRequest(string url)
        {
            // The cast throws InvalidCastException when the URL's scheme does not produce an
            // HttpWebRequest, as with file paths.
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            return request;
        }
    }
}
