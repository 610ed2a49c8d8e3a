/*
 * Contract returning an HttpWebRequest for a URL, in basic and basic-XML forms.
 */
using System.Net;

namespace Mivolin.Common.Network
{
    public interface IRequestFactory
    {
        HttpWebRequest BasicXMLRequest(string url);
        HttpWebRequest BasicRequest(string url);
    }
}
