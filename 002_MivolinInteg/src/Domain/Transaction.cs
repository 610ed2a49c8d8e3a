namespace Mivolin.Integ.Domain
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A terminal transaction as the screen and the POS read it; the status fields are filled in as
    /// the integration server reports them.
    /// </summary>
    [ComVisible(true)]
    [Guid("6A1C4F2E-8B3D-4E57-9C1A-2F6D8E0B7A43")]
    public class Transaction
    {
        private List<Receipt> _receipts = new List<Receipt>();

        public string ID { get; set; }
        public string Status { get; set; }
        public string Result { get; set; }
        public string AuthorisationCode { get; set; }
        public string ReferenceNumber { get; set; }
        public string CardType { get; set; }
        public int TipAmount { get; set; }
        public string TipCompletionReference { get; set; }
        public string ExtraData { get; set; }
        public Error Error { get; set; }
        public bool IsEasyclaim { get; set; }
        public bool IsHealthpoint { get; set; }

        /// <summary>
        /// Setting null leaves an empty list.
        /// </summary>
        public List<Receipt> Receipts
        {
            get { return _receipts; }
            set { _receipts = value ?? new List<Receipt>(); }
        }
    }
}
