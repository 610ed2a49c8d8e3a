/*
 * Holds the outcome of a report request for one merchant and terminal: either the report text or
 * an Error, together with the report date and name. The constructor used decides which of the two
 * is present, and ErrorOccurred, which tests only whether an Error is held, drives Status.
 */
namespace Mivolin.Integ.Domain
{
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("5FAE8AB9-5DC5-4389-BEB9-E1232B4FD4A6")]
    public class Report : IReport
    {
        private readonly Error _error;
        private readonly string _yyyyMMdd;
        private string _name;
        private readonly string _merchantID;
        private readonly string _terminalID;

        /// <summary>
        /// Stays empty when the report is built from an Error, so Text does not return null on that
        /// path.
        /// </summary>
        private readonly string _text = string.Empty;

        public Report(string text, string yyyyMMdd, string name, string merchantID, string terminalID)
        {
            _text = text;
            _yyyyMMdd = yyyyMMdd;
            _name = name;
            _merchantID = merchantID;
            _terminalID = terminalID;
        }

        /// <summary>
        /// Leaves the text empty; a null error passed here makes the report count as successful
        /// with empty text.
        /// </summary>
        public Report(Error error, string yyyyMMdd, string name, string merchantID, string terminalID)
        {
            _error = error;
            _yyyyMMdd = yyyyMMdd;
            _name = name;
            _merchantID = merchantID;
            _terminalID = terminalID;
        }


        public string TerminalID
        {
            get { return _terminalID; }
        }

        public string GetTerminalID()
        {
            return _terminalID;
        }

        public string MerchantID
        {
            get { return _merchantID; }
        }

        public string GetMerchantID()
        {
            return _merchantID;
        }

        public Error Error
        {
            get { return _error; }
        }

        public Error GetError()
        {
            return _error;
        }

        public string Text
        {
            get { return _text; }
        }

        public string GetText()
        {
            return _text;
        }

        public string Status
        {
            // Gives "Successful" when no Error is held, otherwise text such as "Error (Timeout)"
            // built from the error's ErrorMessage.
            get { return ErrorOccurred() == false ? "Successful" : string.Format("Error ({0})", Error.ErrorMessage); }
        }

        public string GetStatus()
        {
            return Status;
        }

        /// <summary>
        /// Stored and returned exactly as given, with no parsing or checking of its format.
        /// </summary>
        public string yyyyMMdd
        {
            get { return _yyyyMMdd; }
        }

        public string GetyyyyMMdd()
        {
            return _yyyyMMdd;
        }

        public string Name
        {
            get { return _name; }
        }

        public string GetName()
        {
            return _name;
        }


        public bool ErrorOccurred()
        {
            // True exactly when an Error object was stored by the constructor.
            return (_error == null) == false;
        }
    }
}
