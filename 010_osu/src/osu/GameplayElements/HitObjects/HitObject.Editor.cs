/*
 * What the editor keeps on a hit object beside play: whether it is selected, its custom sample (file,
 * volume, sets), and its base position, the unstacked place the editor moves it from.
 */
using Microsoft.Xna.Framework;
using osu.Audio;

namespace osu.GameplayElements.HitObjects
{
    public abstract partial class HitObject
    {
        internal bool Selected;
        internal string SampleFile;
        internal int SampleVolume;
        internal SampleSet SampleSet;
        internal SampleSet SampleSetAdditions;

        internal Vector2 BasePosition => Position;

        internal int ComboColourOffset => ComboOffset;

        /// <summary>
        /// Moves the object to a new base position; a slider's curve moves with it.
        /// </summary>
        internal virtual void SetBasePosition(Vector2 position, bool snap)
        {
            Position = position;
        }
    }
}
