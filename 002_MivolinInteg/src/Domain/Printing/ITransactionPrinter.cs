/*
 * Prints a transaction's receipt; registered as transaction.printer with TransactionPrinter behind
 * it.
 */
namespace Mivolin.Integ.Domain.Printing
{
  public interface ITransactionPrinter
  {
    void PrintReceipt(Receipt receipt);
  }
}
