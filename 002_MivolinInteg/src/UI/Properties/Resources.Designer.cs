using System.Drawing;
using System.Resources;

namespace Mivolin.Integ.UI.Properties
{
    /// <summary>
    /// The screen's images from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null) _resourceManager = new ResourceManager("Mivolin.Integ.UI.Properties.Resources", typeof(Resources).Assembly);
                return _resourceManager;
            }
        }

        internal static Bitmap mivolin_logo_80_113
        {
            get { return (Bitmap)ResourceManager.GetObject("mivolin_logo_80_113"); }
        }
    }
}
