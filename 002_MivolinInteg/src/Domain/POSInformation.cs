/*
 * Holds the vendor, product name, version and optional site reference that identify a
 * point-of-sale product, exposed to COM through IPOSInformation. Values arrive through a
 * constructor or the Set methods and are stored as given, null included; each read property and
 * Get method turns a null into an empty string. Valid reads the raw fields rather than those
 * properties, so it still sees the stored nulls.
 */
namespace Mivolin.Integ.Domain
{
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("2D676E2B-7A32-4627-B2D5-E9C20497889B")]
    public class POSInformation : IPOSInformation
    {
        private string _productVendor;
        private string _productName;
        private string _productVersion;
        private string _siteReference;

        public POSInformation(string productVendor, string productName, string productVersion, string siteReference)
        {
            _productVendor = productVendor;
            _productName = productName;
            _productVersion = productVersion;
            _siteReference = siteReference;
        }



        /// <summary>
        /// Leaves the site reference null, which SiteReference reports as empty and Valid accepts.
        /// </summary>
        public POSInformation(string productVendor, string productName, string productVersion)
        {
            _productVendor = productVendor;
            _productName = productName;
            _productVersion = productVersion;
        }

        /// <summary>
        /// Leaves every field null; Valid returns false until vendor, name and version have been
        /// set.
        /// </summary>
        public POSInformation()
        {
        }

        public string SiteReference
        {
            get { return _siteReference ?? string.Empty; }
        }

        public string GetSiteReference()
        {
            return SiteReference;
        }

        public void SetSiteReference(string siteReference)
        {
            _siteReference = siteReference;
        }

        public string ProductVersion
        {
            get { return _productVersion ?? string.Empty; }
        }

        public string GetProductVersion()
        {
            return ProductVersion;
        }

        public void SetProductVersion(string productVersion)
        {
            _productVersion = productVersion;
        }

        public string ProductName
        {
            get { return _productName ?? string.Empty; }
        }

        public string GetProductName()
        {
            return ProductName;
        }

        public void SetProductName(string productName)
        {
            _productName = productName;
        }

        public string ProductVendor
        {
            get { return _productVendor ?? string.Empty; }
        }

        public string GetProductVendor()
        {
            return ProductVendor;
        }

        public void SetProductVendor(string productVendor)
        {
            _productVendor = productVendor;
        }


        /// <summary>
        /// Vendor, name and version must each be non-empty and at most 200 characters; the site
        /// reference may be null or empty but, when present, is held to the same limit. For
        /// example, a 201-character product name fails while a 200-character one passes.
        /// </summary>
        public bool Valid()
        {
            if (string.IsNullOrEmpty(_productVendor) ||
                string.IsNullOrEmpty(_productName) ||
                string.IsNullOrEmpty(_productVersion))
                return false;

            // Reading Length is safe here because the first check has already returned false for a
            // null in any of these three fields.
            if (_productVendor.Length > 200)
                return false;

            if (_productName.Length > 200)
                return false;

            if (_productVersion.Length > 200)
                return false;

            // The null check must come first, since the site reference is optional and may never
            // have been set.
            if (!string.IsNullOrEmpty(_siteReference))
                if (_siteReference.Length > 200)
                    return false;

            return true;
        }
    }
}
