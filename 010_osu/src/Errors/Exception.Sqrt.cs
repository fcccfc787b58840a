/*
 * Exception with no message, code or cause; only its type tells it apart.
 */
using System;

namespace Errors
{

    public class PlainException : Exception
    {
        public PlainException()
        {

        }
    }
}
