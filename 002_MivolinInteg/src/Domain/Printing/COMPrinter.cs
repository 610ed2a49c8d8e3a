/*
 * Sends a receipt to a COM-based printer only when the configured printer type equals
 * TransactionPrinter.LOCAL. With any other configured type, Print does nothing and no call reaches
 * the COM caller.
 */
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.Printing
{
  public class COMPrinter : ICOMPrinter
  {
    private readonly ICOMCaller _comCaller;
    private readonly IMivolinConfigurationProvider _config;

    public COMPrinter(IMivolinConfigurationProvider config, ICOMCaller comCaller)
    {
      _config = config;
      _comCaller = comCaller;
    }

    public void Print(Receipt receipt)
    {
      if (_config.PrinterType == TransactionPrinter.LOCAL)
        _comCaller.Call("MivolinTerminalCOMPrinter", "Print", receipt);
    }
  }
}
