/*
 * COM-visible dual interface through which a COM caller sets and reads the point of sale's site
 * reference, product version, name and vendor. Its fixed GUID and member order must stay unchanged
 * for COM clients already built against it.
 */
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    [ComVisible(true), Guid("33E10830-F1F7-485B-BCC4-AF24A61DE653"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPOSInformation
    {
        string GetSiteReference();
        void SetSiteReference(string siteReference);
        string GetProductVersion();
        void SetProductVersion(string productVersion);
        string GetProductName();
        void SetProductName(string productName);
        string GetProductVendor();
        void SetProductVendor(string productVendor);
        bool Valid();
    }
}
