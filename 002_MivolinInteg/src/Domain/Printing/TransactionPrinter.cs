/*
 * Defines the two printer-type strings, LOCAL ("POS") and TERMINAL, that configuration values are
 * compared against. COMPrinter, for example, prints through COM only when the configured
 * PrinterType equals LOCAL.
 */
using System.Diagnostics.CodeAnalysis;
using Mivolin.Integ.Domain.Printing;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Common.Utility;


namespace Mivolin.Integ.Domain.Printing
{
  [ExcludeFromCodeCoverage]
  public class TransactionPrinter : ITransactionPrinter
  {
    public const string LOCAL = "POS";
    public const string TERMINAL = "TERMINAL";
    private readonly IMivolinConfigurationProvider _config;

    public TransactionPrinter(IMivolinConfigurationProvider config)
    {
      _config = config;
    }

    public void PrintReceipt(Receipt receipt)
    {
    }
  }
}
