/*
 * Fetches remote resources with HTTP GET requests built by RequestFactory. DownloadFileToDirectory
 * streams a response body into a local file. DownloadXMLDocument adds any caller headers, then
 * parses the response as XML.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace Mivolin.Common.Network
{
    public class FileDownloader : IFileDownloader
    {
        private readonly IRequestFactory _requestFactory = new RequestFactory();

        /// <summary>
        /// Saves the file under its own name in the destination directory.
        /// </summary>
        public void DownloadFileToDirectory(string remoteFileName, DirectoryInfo destinationDirectory)
        {
            var destination = Path.Combine(destinationDirectory.FullName, Path.GetFileName(new Uri(remoteFileName).LocalPath));
            using (var response = _requestFactory.BasicRequest(remoteFileName).GetResponse())
            using (var file = File.Create(destination))
            {
                response.GetResponseStream().CopyTo(file);
            }
        }

        public XmlDocument DownloadXMLDocument(string xmlLocation, NameValueCollection extraHeaders)
        {
            var request = _requestFactory.BasicXMLRequest(xmlLocation);
            if (extraHeaders != null) request.Headers.Add(extraHeaders);
            // With no resolver set, a DTD or external entity that the document references is not
            // fetched during loading.
            var document = new XmlDocument { XmlResolver = null };
            using (var response = request.GetResponse())
            {
                document.Load(response.GetResponseStream());
            }
            return document;
        }
    }
}
