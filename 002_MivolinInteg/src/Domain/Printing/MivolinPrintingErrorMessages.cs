/*
 * Builds the error texts for failed printing, one for OPOS printers and one for Windows printers.
 * Each puts the given printer name in parentheses inside a fixed sentence.
 */
using System.Diagnostics.CodeAnalysis;
using Mivolin.Common.Utility;

namespace Mivolin.Integ.Domain.Printing
{
  [ExcludeFromCodeCoverage]
  public static class MivolinPrintingErrorMessages
  {
    public static string OPOSPrinterError(string printerName)
    {
      return string.Format("There was an error printing to the OPOS printer ({0}). Please check configuration.", printerName);
    }

    public static string WindowsPrinterError(string printerName)
    {
      return string.Format("There was an error printing to the Windows printer ({0}). Please check configuration.", printerName);
    }
  }
}
