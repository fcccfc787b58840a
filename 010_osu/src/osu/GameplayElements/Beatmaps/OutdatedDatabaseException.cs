/*
 * A distinct exception type that passes its message straight to Exception.
 */
using System;
namespace osu.GameplayElements.Beatmaps
{
    class OutdatedDatabaseException : Exception
    {
        internal OutdatedDatabaseException(string msg)
            : base(msg)
        {
        }
    }
}
