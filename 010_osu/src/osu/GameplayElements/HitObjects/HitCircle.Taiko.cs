/*
 * A circle made at whole field coordinates, as a drum roll makes its head.
 */
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects
{
    public partial class HitCircle
    {
        internal HitCircle(int x, int y, int startTime, bool newCombo, HitObjectSoundType soundType)
            : this(new Vector2(x, y), startTime, newCombo, soundType)
        {
        }
    }
}
