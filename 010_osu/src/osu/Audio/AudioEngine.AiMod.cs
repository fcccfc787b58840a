/*
 * The editor's checks and tools read the beatmap's timing points, inherited ones included, as
 * ControlPoints.
 */
using System.Collections.Generic;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        internal static List<ControlPoint> ControlPoints => TimingPoints;
    }
}
