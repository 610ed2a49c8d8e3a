/*
 * Contract for downloading a remote file into a directory or an XML document with extra headers,
 * plus a file-name callback delegate.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace Mivolin.Common.Network
{
    public delegate void FileDownloadedEventHandler(String fileName);

    public interface IFileDownloader
	{
		void DownloadFileToDirectory(string remoteFileName, DirectoryInfo destinationDirectory);
        XmlDocument DownloadXMLDocument(string xmlLocation, NameValueCollection extraHeaders);
    }
}
