/*
 * Exception that carries an integer code and a cause; both are set once, in the constructor.
 */
using System;

namespace Errors
{
    public class CodedException : Exception
    {
        internal readonly int Code = 0;

        internal readonly Exception Cause = null;

        /// <summary>
        /// The cause is kept only in its own field, since the base constructor gets no inner
        /// exception.
        /// </summary>
        public CodedException(int code, Exception cause) : base()
        {
            Code = code;
            Cause = cause;
        }
    }
}
