/*
 * A BackgroundWorker with four extra events for transaction progress. Each Report method raises
 * its event synchronously and returns after every handler has run; with no subscribers it does
 * nothing.
 */
using System;
using System.ComponentModel;

namespace Mivolin.Integ.Domain
{
    /// <summary>
    /// Hands the transaction screen's reports to whoever subscribed, on the reporting thread.
    /// </summary>
    public class MivolinBackgroundWorker : BackgroundWorker
    {
        public event Action<object> StartTransactionOccurred;
        public event Action<Receipt> ReceiptReady;
        public event Action<Error> ErrorOccurred;
        public event Action<Transaction> TransactionCompleted;

        public void ReportStartTransactionOccurred(object sender)
        {
            // The null-conditional call reads the delegate once, so a handler removed on another
            // thread between the check and the call cannot cause a NullReferenceException.
            StartTransactionOccurred?.Invoke(sender);
        }

        public void ReportReceipt(Receipt receipt)
        {
            ReceiptReady?.Invoke(receipt);
        }

        public void ReportErrorOccurred(Error error)
        {
            ErrorOccurred?.Invoke(error);
        }

        public void ReportTransactionComplete(Transaction transaction)
        {
            TransactionCompleted?.Invoke(transaction);
        }
    }
}
