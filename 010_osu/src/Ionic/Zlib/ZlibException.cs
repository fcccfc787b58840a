/*
 * Exception raised for compression errors, built either without a message or with one.
 */
using System;
using System.Runtime.InteropServices;

namespace Ionic.Zlib
{
    [Guid("ebc25cf6-9120-4283-b972-0e5520d0000E")]
    [ComVisible(false)]
    public sealed class ZlibException : Exception
    {
        public ZlibException()
        {
        }

        public ZlibException(string s)
            : base(s)
        {
        }
    }
}
