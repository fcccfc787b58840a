/*
 * One taiko object as the difficulty calculation sees it: a hit (a circle) is a don, or a kat when it
 * whistles or claps; sliders (drum rolls) and spinners (swells) are no hits. Each hit belongs to the
 * mono streak of same-coloured hits it stands in.
 */
using System.Collections.Generic;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Preprocessing
{
    internal class TaikoDifficultyHitObject : DifficultyHitObject
    {
        public readonly bool IsHit;
        public readonly bool IsKat;

        public readonly TaikoColourData ColourData = new TaikoColourData();

        /// <summary>
        /// DeltaTime set to the median of the delta times close to it, so that rounded timings count as one rhythm.
        /// </summary>
        public double NormalisedDeltaTime;

        public TaikoDifficultyHitObject(HitObject hitObject, HitObject lastObject, double clockRate, List<DifficultyHitObject> objects, int index)
            : base(hitObject, lastObject, clockRate, objects, index)
        {
            IsHit = hitObject.IsType(HitObjectType.Normal);
            IsKat = IsHit && (hitObject.SoundType & (HitObjectSoundType.Whistle | HitObjectSoundType.Clap)) > 0;
            NormalisedDeltaTime = DeltaTime;
        }
    }

    internal class TaikoColourData
    {
        /// <summary>
        /// The run of same-coloured hits this hit is in; null for drum rolls and swells.
        /// </summary>
        public MonoStreak MonoStreak;
    }

    internal class MonoStreak
    {
        public readonly List<TaikoDifficultyHitObject> HitObjects = new List<TaikoDifficultyHitObject>();

        /// <summary>
        /// The streak of the other colour before this one, or null.
        /// </summary>
        public MonoStreak Previous;
    }
}
