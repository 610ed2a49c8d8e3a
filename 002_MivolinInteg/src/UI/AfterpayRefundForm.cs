namespace Mivolin.Integ.UI
{
    /// <summary>
    /// Takes the Afterpay order id of the purchase to refund the amount of.
    /// </summary>
    public class AfterpayRefundForm : AfterpayForm
    {
        public AfterpayRefundForm(long amount)
            : base("Afterpay Refund", amount, "Order ID:")
        {
        }

        public string OrderId
        {
            get { return InputText; }
        }
    }
}
