/*
 * Describes one slider event as plain data: its type, when it happens, which span it belongs to
 * with that span's start time, and how far along the whole path it lies.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Primitives;
using osu.GameModes.Play.Rulesets;
using osu.Audio;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;

namespace osu.GameplayElements.HitObjects
{
    /// <summary>
    /// Being a struct, a descriptor is copied when passed or stored, so changing a field on a copy
    /// leaves the original unchanged.
    /// </summary>
    public struct SliderEventDescriptor
    {
        /// <summary>
        /// The type of slider event
        /// </summary>
        public SliderEventType Type;

        /// <summary>
        /// Time at which the event actually happens.
        /// </summary>
        public double Time;

        /// <summary>
        /// Current Slider SpanIndex that this event is related to.
        /// </summary>
        public int SpanIndex;

        /// <summary>
        /// The Time of the current SpanIndex.  Can be used for animation purposes.
        /// </summary>
        public double SpanStartTime;

        /// <summary>
        /// The progress of the slider along the entire path (for all repeats).
        /// </summary>
        public double PathProgress;
    }
}
