/*
 * The music position and tempo as the editor's map information shows them.
 */
using System;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        /// <summary>
        /// The music position as minutes:seconds:milliseconds.
        /// </summary>
        internal static string TimeFormatted
        {
            get
            {
                TimeSpan time = TimeSpan.FromMilliseconds(Math.Max(0, Time));
                return $@"{(int)time.TotalMinutes:00}:{time.Seconds:00}:{time.Milliseconds:000}";
            }
        }

        internal static double beatPerMinute => beatLength <= 0 ? 0 : 60000 / beatLength;
    }
}
