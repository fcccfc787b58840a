/*
 * Two exception types: one with no added data, one holding an index and its cause.
 */
using System;

namespace Exceptions
{
	public class PlainException : Exception
	{
	}
	public class IndexedException : Exception
	{
		internal readonly int Index;

		internal readonly Exception Cause;

		public IndexedException(int index, Exception cause)
		{
			this.Index = index;
			this.Cause = cause;
		}
	}
}
