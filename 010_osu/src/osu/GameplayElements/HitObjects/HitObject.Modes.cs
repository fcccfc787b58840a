/*
 * What the objects of the other play modes read on every hit object: its sprites under the name they use,
 * whether its judgement counts for the combo, and its order by start time (the managers search the sorted
 * objects for one).
 */
using System;
using System.Collections.Generic;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects
{
    public abstract partial class HitObject : IComparable<HitObject>
    {
        internal List<pSprite> SpriteCollection => Sprites;

        internal virtual bool CountCombo => true;

        public int CompareTo(HitObject other)
        {
            return StartTime.CompareTo(other.StartTime);
        }
    }
}
