using System.Globalization;

namespace Mivolin.Integ.Domain.Utilities
{
    public static class Format
    {
        /// <summary>
        /// Cents to dollars text, e.g. 1250 gives "$12.50" and -5 gives "-$0.05".
        /// </summary>
        public static string ToDollars(this long cents)
        {
            return (cents / 100m).ToString("$0.00", CultureInfo.InvariantCulture);
        }
    }
}
