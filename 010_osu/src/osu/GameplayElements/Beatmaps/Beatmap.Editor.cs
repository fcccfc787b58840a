/*
 * What the editor reads of a beatmap beside play: its timing points, its folder as an absolute path,
 * stack leniency and timeline zoom.
 */
using System.Collections.Generic;
using System.IO;
using osu.Audio;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        public float StackLeniency = 0.7f;
        public float TimelineZoom = 1;

        internal List<ControlPoint> TimingPoints => ControlPoints;

        public string ContainingFolderAbsolute => Path.GetFullPath(ContainingFolder ?? string.Empty);
    }
}
