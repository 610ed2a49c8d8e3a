/*
 * Carries an error message that is visible to COM, plus an optional HTTP status, web exception
 * status, severity, transaction ID and transaction-started flag. Each constructor sets only some
 * of these; the others keep their defaults: zero status codes, the enum's default severity,
 * started true and a null ID. ErrorMessage joins the message with StatusCode, which prefers a
 * non-zero HTTP code and otherwise falls back to a web status other than Success. The Get* methods
 * return the same values as the matching properties, for callers that use methods.
 */
using System.Net;
using System.Runtime.InteropServices;

namespace Mivolin.Integ.Domain
{
    /// <summary>
    /// Implementation of the <see cref="IError"/> interface for .NET applications.
    /// </summary>
    [ComVisible(true), Guid("E9B6B590-891D-41ce-8267-0C9CEAC28EA4"), ClassInterface(ClassInterfaceType.None)]
    public class Error : IError
    {
        #region Private Fields
        private string _errorMessage;
        /// <summary>
        /// Readonly, so it is set only by the constructors that take a severity; elsewhere it is
        /// the enum's default value.
        /// </summary>
        private readonly ErrorSeverity _severity;
        private HttpStatusCode _httpStatusCode;
        /// <summary>
        /// Defaults to true; only the (message, bool) constructor or the setter can make it false.
        /// </summary>
        private bool _transactionStarted = true;
        private string _transactionID;
        private WebExceptionStatus _webExceptionStatusCode;
        #endregion

        #region Constructors
        public Error(string errorMessage, bool transactionStarted)
        {
            _errorMessage = errorMessage;
            _transactionStarted = transactionStarted;
        }

        public Error(string errorMessage)
        {
            _errorMessage = errorMessage;
        }

        public Error(string errorMessage, HttpStatusCode httpStatusCode)
        {
            _errorMessage = errorMessage;
            _httpStatusCode = httpStatusCode;
        }

        public Error(string errorMessage, WebExceptionStatus webExceptionStatusCode)
        {
            _errorMessage = errorMessage;
            _webExceptionStatusCode = webExceptionStatusCode;
        }

        public Error(string errorMessage, WebExceptionStatus webExceptionStatus, ErrorSeverity severity)
        {
            _errorMessage = errorMessage;
            _webExceptionStatusCode = webExceptionStatus;
            _severity = severity;
        }

        public Error(string errorMessage, HttpStatusCode httpStatusCode, ErrorSeverity severity)
        {
            _errorMessage = errorMessage;
            _httpStatusCode = httpStatusCode;
            _severity = severity;
        }

        public Error(string errorMessage, ErrorSeverity severity)
        {
            _errorMessage = errorMessage;
            _severity = severity;
        }
        #endregion

        #region Public Propierties
        public string ErrorMessage
        {
            get
            {
                if(string.IsNullOrEmpty(StatusCode))
                    return _errorMessage;

                // Example: "Request failed" with HTTP 404 gives "Request failed (404)."; with no
                // status set, the plain message comes back with no period added.
                return string.Format("{0} ({1}).", _errorMessage, StatusCode);
            }
        }

        public HttpStatusCode HttpStatusCode
        {
            get { return _httpStatusCode; }
            set { _httpStatusCode = value; }
        }

        public bool TransactionStarted
        {
            get { return _transactionStarted; }
            set { _transactionStarted = value; }
        }

        public WebExceptionStatus WebExceptionStatusCode
        {
            get { return _webExceptionStatusCode; }
            set { _webExceptionStatusCode = value; }
        }

        public ErrorSeverity Severity
        {
            get { return _severity; }
        }

        //COM
        public string StatusCode
        {
            get {
                // A zero HTTP code means none was set, so a web status then shows by name, e.g.
                // Timeout. WebExceptionStatus.Success is the enum's zero default, so an unset web
                // status gives nothing.
                if ((int)HttpStatusCode == 0 && WebExceptionStatusCode != WebExceptionStatus.Success)
                    return WebExceptionStatusCode.ToString();

                // A set HTTP code wins over any web status and shows as its number, e.g. 500
                // rather than InternalServerError.
                if ((int)HttpStatusCode != 0)
                    return ((int)HttpStatusCode).ToString();

                return string.Empty;
            }
        }

        //COM
        public string TransactionID
        {
            get { return _transactionID; }
            set { _transactionID = value; }
        }
        #endregion

        #region Public Methods
        public string GetErrorMessage()
        {
            return ErrorMessage;
        }

        public bool IsTransactionStarted()
        {
            return TransactionStarted;
        }

        public string GetTransactionID()
        {
            return TransactionID;
        }
        #endregion
    }
}
