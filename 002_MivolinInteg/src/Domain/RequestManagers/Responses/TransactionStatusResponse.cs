using System.Collections.Generic;

namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    /// <summary>
    /// One reading of a running transaction: what the terminal shows and asks, every receipt so far
    /// in order, and once Status is COMPLETE its result. Or made from an Error.
    /// </summary>
    public class TransactionStatusResponse : Response
    {
        public TransactionStatusResponse()
        {
            Receipts = new List<Receipt>();
        }

        public TransactionStatusResponse(Error error) : base(error)
        {
            Receipts = new List<Receipt>();
        }

        public string Status { get; set; }
        public string Message { get; set; }
        public Question Question { get; set; }
        public List<Receipt> Receipts { get; private set; }
        public string Result { get; set; }
        public string AuthorisationCode { get; set; }
        public string ReferenceNumber { get; set; }
        public string CardType { get; set; }
        public int TipAmount { get; set; }
        public string TipCompletionReference { get; set; }
        public string ExtraData { get; set; }
    }
}
