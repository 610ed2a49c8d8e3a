namespace Mivolin.Integ.UI
{
    /// <summary>
    /// Takes the customer's Afterpay code for a purchase of the amount.
    /// </summary>
    public class AfterpayPurchaseForm : AfterpayForm
    {
        public AfterpayPurchaseForm(long amount)
            : base("Afterpay Purchase", amount, "Afterpay code:")
        {
        }

        public string AfterpayCode
        {
            get { return InputText; }
        }
    }
}
