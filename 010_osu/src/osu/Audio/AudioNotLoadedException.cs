/*
 * Thrown when a track's data is missing or is not audio that can be played.
 */
using System;

namespace osu.Audio
{
    internal sealed class AudioNotLoadedException : Exception
    {
        internal AudioNotLoadedException()
            : base("The audio could not be loaded.")
        {
        }
    }
}
