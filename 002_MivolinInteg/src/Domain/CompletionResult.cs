namespace Mivolin.Integ.Domain
{
    using System.Runtime.InteropServices;
    using Mivolin.Integ.Domain.RequestManagers.Responses;

    /// <summary>
    /// What a tab or tip completion gives the POS: the server's result, or the error when one
    /// occurred (the result is then null).
    /// </summary>
    [ComVisible(true)]
    public class CompletionResult
    {
        private readonly string _result;
        private readonly Error _error;

        public CompletionResult(CompletionResponse response)
        {
            _result = response.Result;
            _error = response.Error;
        }

        public string Result
        {
            get { return _result; }
        }

        public Error Error
        {
            get { return _error; }
        }

        public string GetResult()
        {
            return _result;
        }

        public IError GetError()
        {
            return _error;
        }

        public bool ErrorOccurred()
        {
            return _error != null;
        }
    }
}
