/*
 * A question with the fixed answers Stop and Try Again that routes the operator's choice to one of
 * two callbacks supplied by its creator. It is always created in error state and keeps the Error
 * that caused it so the stop callback can receive it.
 */
namespace Mivolin.Integ.Domain
{
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("BE4A30D4-FE75-4EE5-8A4B-97ACAB33095D")]
    public class RetryQuestion : Question, IRetryQuestion
    {
        /// <summary>
        /// CallDelegate compares input to this exactly and case-sensitively; any other text,
        /// including null, triggers the retry callback.
        /// </summary>
        public const string STOP_ANSWER = "Stop";
        public const string RETRY_ANSWER = "Try Again";

        public delegate void RetryDelegate();

        public delegate void StopDelegate(Error error);

        private readonly Error _error;
        private readonly RetryDelegate _retryDelegate;
        private readonly StopDelegate _stopDelegate;

        public RetryQuestion(string text, Error error, RetryDelegate retryDelegate, StopDelegate stopDelegate)
            : base(text)
        {
            _error = error;
            _retryDelegate = retryDelegate;
            _stopDelegate = stopDelegate;
            // Replaces the base list so the answers are, in order, Stop then Try Again.
            _answers = new System.Collections.Generic.List<string>();
            _answers.Add(STOP_ANSWER);
            _answers.Add(RETRY_ANSWER);
            _errorState = true;
        }

        public void CallDelegate(string inputText)
        {
            if (inputText == STOP_ANSWER )
                _stopDelegate(_error);
            else
                _retryDelegate();
        }

        /// <summary>
        /// Creates a normal question so it will not carry any delegates anymore. It will follow the standard client integration.
        /// </summary>
        public Question ConvertToNormalQuestion()
        {
            // The new question shares this one's answer list rather than copying it.
            return new Question(_text, _answers, _errorState);
        }
    }
}
