using System.Xml;

namespace Mivolin.Integ.Domain.Utilities
{
    public static class XmlResponseTransformer
    {
        /// <summary>
        /// The text of the first element or attribute the XPath selects, e.g. "//close-tab/result"
        /// or "//receipt/@signatureRequired"; an empty string when nothing matches.
        /// </summary>
        public static string AttributeOrNodeValue(XmlDocument document, string xPath)
        {
            var node = document.SelectSingleNode(xPath);
            return node == null ? string.Empty : node.InnerText;
        }
    }
}
