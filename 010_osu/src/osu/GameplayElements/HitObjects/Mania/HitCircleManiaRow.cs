/*
 * A circle of another mode as mania notes: the row of notes struck at its time.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects.Mania
{
    internal sealed class HitCircleManiaRow : HitCircle
    {
        internal readonly List<HitCircleMania> HitObjects = new List<HitCircleMania>();

        internal HitCircleManiaRow(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType)
            : base(startPosition, startTime, newCombo, soundType)
        {
        }
    }
}
