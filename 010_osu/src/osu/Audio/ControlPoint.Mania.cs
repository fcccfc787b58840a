/*
 * What the mania stage reads of a timing point: its signature, its effects (kiai; OmitFirstBarLine leaves
 * out the bar line at its start) and the beat multiplier of an inherited point, by which the notes' speed
 * follows the section's velocity.
 */
using System;

namespace osu.Audio
{
    [Flags]
    internal enum EffectFlags
    {
        None = 0,
        Kiai = 1,
        OmitFirstBarLine = 8
    }

    public partial class ControlPoint
    {
        internal bool omitFirstBarLine;

        internal ref int TimeSignature => ref timeSignature;

        internal float BpmMultiplierMania => bpmMultiplier;

        internal EffectFlags EffectFlags
        {
            get => (kiaiMode ? EffectFlags.Kiai : EffectFlags.None) | (omitFirstBarLine ? EffectFlags.OmitFirstBarLine : EffectFlags.None);
            set
            {
                kiaiMode = (value & EffectFlags.Kiai) > 0;
                omitFirstBarLine = (value & EffectFlags.OmitFirstBarLine) > 0;
            }
        }
    }
}
