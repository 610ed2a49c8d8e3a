/*
 * A whole HTTP reply, readable as raw text or parsed into an XmlDocument.
 */
using System.Xml;

namespace Mivolin.Integ.Domain.Utilities
{
    public interface IHttpResponse
    {
        string GetResponseText();
        XmlDocument GetResponseXml();
    }
}
