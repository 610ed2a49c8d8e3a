/*
 * Holds the outcome of a settlement for one merchant and terminal, exposed to COM through
 * ISettlementResult. A success carries the terminal's current business day, a result and a
 * message; a failure carries only an Error and leaves those three null. ErrorOccurred tells
 * callers which case they hold by testing only whether an Error is present.
 */
namespace Mivolin.Integ.Domain
{
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("8C7BE683-38F6-403E-8B15-B4560681E176")]
    public class SettlementResult : ISettlementResult
    {
        /// <summary>
        /// All fields are readonly, so a result cannot change after construction.
        /// </summary>
        private readonly string _currentTerminalBusinessDay;
        private readonly string _result;
        private readonly string _message;
        private readonly Error _error;

        private readonly string _terminalID;
        private readonly string _merchantID;


        /// <summary>
        /// Leaves the Error null, so ErrorOccurred reports false for this result.
        /// </summary>
        public SettlementResult(string currentTerminalBusinessDay, string result, string message, string merchantID, string terminalID)
        {
            _currentTerminalBusinessDay = currentTerminalBusinessDay;
            _result = result;
            _message = message;
            _merchantID = merchantID;
            _terminalID = terminalID;
        }

        /// <summary>
        /// Leaves business day, result and message null, so their properties and Get methods return
        /// null on this path.
        /// </summary>
        public SettlementResult(Error error, string merchantID, string terminalID)
        {
            _error = error;
            _merchantID = merchantID;
            _terminalID = terminalID;

        }


        public string CurrentTerminalBusinessDay
        {
            get { return _currentTerminalBusinessDay; }
        }


        public string GetCurrentTerminalBusinessDay()
        {
            return _currentTerminalBusinessDay;
        }

        public string Result
        {
            get { return _result; }
        }

        public string GetResult()
        {
            return _result;
        }

        public string Message
        {
            get { return _message; }
        }

        public string GetMessage()
        {
            return _message;
        }


        public Error Error
        {
            get { return _error; }
        }

        /// <summary>
        /// Returns the stored Error typed as IError for COM callers, while the Error property keeps
        /// the concrete type for code in this assembly.
        /// </summary>
        public IError GetError()
        {
            return _error;
        }

        public bool ErrorOccurred()
        {
            return (_error == null) == false;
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
    }
}
