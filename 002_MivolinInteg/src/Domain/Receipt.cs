/*
 * Carries receipt text and whether the customer must sign it, exposed to COM through IReceipt,
 * with Get and Is methods returning the same values as the read-write properties.
 */
namespace Mivolin.Integ.Domain
{
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("E9DCC712-0D4F-4faa-AEA0-B557330F9A81")]
    public class Receipt : IReceipt
    {
        public Receipt()
        {
        }

        public Receipt(string text)
        {
            _text = text;
        }

        public Receipt(string text, bool signatureRequired)
        {
            _text = text;
            _signatureRequired = signatureRequired;
        }

        private bool _signatureRequired;

        /// <summary>
        /// Starts as an empty string so a receipt built with no arguments reports empty text; the
        /// text constructors and the setter can still store null.
        /// </summary>
        private string _text = String.Empty;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public bool SignatureRequired
        {
            get { return _signatureRequired; }
            set { _signatureRequired = value; }
        }

        public string GetText()
        {
            return Text;
        }

        public bool IsSignatureRequired()
        {
            return SignatureRequired;
        }
    }
}
