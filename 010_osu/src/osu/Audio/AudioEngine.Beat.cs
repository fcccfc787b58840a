/*
 * The beat of the music as the menus follow it: whether a new beat started this frame.
 */
using System;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        /// <summary>
        /// True in the one frame in which the music passed the start of a beat.
        /// </summary>
        internal static bool SyncNewBeat => beatLength > 0 && Time > TimeLastFrame &&
                                            Math.Floor((Time - beatOffset) / beatLength) != Math.Floor((TimeLastFrame - beatOffset) / beatLength);
    }
}
