/*
 * Exceptions for unreadable input: one records a line number and the exception that caused it, and
 * the other carries no data.
 */
using System;

namespace osu.GameplayElements
{
    public class OsbParserException : Exception
    {
        internal readonly int LineNumber;
        internal readonly Exception OriginalException;

        public OsbParserException(int line_number, Exception original_exception)
        {
            this.LineNumber = line_number;
            this.OriginalException = original_exception;
        }
    }

    public class OsuFileUnreadableException : Exception
    {

        public OsuFileUnreadableException()
        {
        }

    }
}
