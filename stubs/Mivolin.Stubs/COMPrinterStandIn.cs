// Stand-in for the POS's COM receipt printer (ProgId "MivolinTerminalCOMPrinter"): each receipt it is
// given is appended to $MIVOLIN_PRINTER_OUT (default /tmp/mivolin-printed.txt) and written to the console.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Mivolin.Stubs
{
    [ComVisible(true)]
    [ProgId("MivolinTerminalCOMPrinter")]
    public class COMPrinterStandIn
    {
        private static readonly object _lock = new object();

        public COMPrinterStandIn()
        {
        }

        public void Print(object receipt)
        {
            // The receipt is the adapter's Receipt class; reflection keeps this assembly free of it.
            var getText = receipt == null ? null : receipt.GetType().GetMethod("GetText", Type.EmptyTypes);
            var text = getText == null ? Convert.ToString(receipt) : Convert.ToString(getText.Invoke(receipt, null));
            var file = Environment.GetEnvironmentVariable("MIVOLIN_PRINTER_OUT");
            if (string.IsNullOrEmpty(file))
            {
                file = "/tmp/mivolin-printed.txt";
            }
            lock (_lock)
            {
                File.AppendAllText(file, text + Environment.NewLine);
                Console.WriteLine(text);
            }
        }
    }
}
