/*
 * What a hit object is as the beatmap states it: when and where it starts and ends, its kind, sounds and
 * place in its combo.
 */
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects
{
    public abstract class HitObjectBase
    {
        internal int StartTime;
        internal int EndTime;
        internal Vector2 Position;
        internal HitObjectType Type;
        internal HitObjectSoundType SoundType;
        internal virtual int ComboNumber { get; set; }
        internal int ComboOffset;
        internal int ComboColourIndex;
        internal int StackCount;
        internal bool LastInCombo;

        internal bool NewCombo
        {
            get { return (Type & HitObjectType.NewCombo) > 0; }
            set { Type = value ? Type | HitObjectType.NewCombo : Type & ~HitObjectType.NewCombo; }
        }

        internal int Length => EndTime - StartTime;

        internal virtual Vector2 EndPosition => Position;
    }
}
