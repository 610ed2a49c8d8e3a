/*
 * Downloads a URL with a plain GET, optionally adding extra headers, and returns the whole
 * response body as one string.
 */
using System.Collections.Specialized;
using System.IO;

namespace Mivolin.Common.Network
{
    public class TextDownloader : ITextDownloader
    {
        private readonly IRequestFactory _requestFactory = new RequestFactory();

        public string DownloadText(string url, NameValueCollection extraHeaders)
        {
            var request = _requestFactory.BasicRequest(url);
            if (extraHeaders != null) request.Headers.Add(extraHeaders);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
