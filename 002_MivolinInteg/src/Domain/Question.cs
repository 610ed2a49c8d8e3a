/*
 * Represents a prompt shown to the operator, with a list of permitted answers and a flag marking
 * it as an error prompt, exposed to COM through IQuestion. The list, text and flag are protected
 * so that subclasses such as OKQuestion can replace the answers and set the flag in their own
 * constructors.
 */
namespace Mivolin.Integ.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("FFC1A86E-30E1-4446-9C86-D3BDC1D798A0")]
    public class Question : IQuestion
    {
        protected bool _errorState;

        /// <summary>
        /// The initializer gives every constructor a list; the first two constructors then replace
        /// it with the caller's list by reference, so later changes by the caller show through
        /// Answers.
        /// </summary>
        protected List<string> _answers = new List<string>();
        protected readonly string _text;

        public Question(string text, List<string> answers)
        {
            _text = text;
            _answers = answers;
        }

        public Question(string text, List<string> answers, bool errorState)
        {
            _text = text;
            _answers = answers;
            _errorState = errorState;
        }

        public Question(string text, params string[] args)
        {
            _text = text;
            _answers = new List<string>(args);
        }


        public Question(string text)
        {
            _text = text;
        }



        public List<string> Answers
        {
            get { return _answers; }
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }

        public bool ErrorState
        {
            get { return _errorState; }
            set { _errorState = value; }
        }

        [ComVisible(true)]
        public string GetText()
        {
            return _text;
        }

        [ComVisible(true)]
        public bool IsInErrorState()
        {
            return _errorState;
        }

        [ComVisible(true)]
        public string[] GetAnswers()
        {
            // Returns a new array, so a caller cannot change the stored list through it.
            return _answers.ToArray();
        }

        [ComVisible(true)]
        public string GetAnswersCommaDelimited()
        {
            // Joins with a bare comma and no spaces, so answers Stop and Try Again give "Stop,Try
            // Again"; an empty list gives an empty string.
            return string.Join(",", _answers.ToArray());
        }
    }

    /// <summary>
    /// A question whose only answer is OK, for messages that just need acknowledging; the
    /// one-argument form is not an error.
    /// </summary>
    public class OKQuestion : Question
    {
        public OKQuestion(string text)
            : this(text, false)
        {
            
        }

        public OKQuestion(string text, bool isError) : base(text)
        {
            // Replaces the list built by the base initializer so exactly one answer remains.
            _answers = new List<string>();
            _answers.Add("OK");
            ErrorState = isError;
        }
    }
}
