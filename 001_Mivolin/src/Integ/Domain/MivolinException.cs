/*
 * Exception that carries an Error; its own Message stays the default, because base() gets no text.
 */
using System;

namespace Mivolin.Integ.Domain
{
    public class MivolinException:Exception
    {
        private readonly Error _error;
        protected string _message;

        public MivolinException(Error error) :
            base()
        {
            _error = error;
        }

        public Error Error
        {
            get { return _error; }
        }
    }

}
