using System.Collections.Generic;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        /// <summary>
        /// Puts the timing points back in time order after the editor's change records added, removed or moved some.
        /// </summary>
        internal static void ResetControlPoints()
        {
            TimingPoints.Sort((a, b) => a.offset.CompareTo(b.offset));
        }

        /// <summary>
        /// Takes the beat length, offset and kiai of the point in force again.
        /// </summary>
        internal static void UpdateActiveTimingPoint(bool reload)
        {
            updateTimingPoint();
        }
    }
}
