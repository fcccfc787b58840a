/*
 * A spinner as another mode's object may stand in for it: made by that mode's manager, and taking the
 * cursor of a frame as the spinner does (a mode's spinner may take none).
 */
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects
{
    public partial class Spinner
    {
        protected readonly HitObjectManager hitObjectManager;

        internal Spinner(HitObjectManager hitObjectManager, int startTime, int endTime, HitObjectSoundType soundType)
            : this(startTime, endTime, soundType)
        {
            this.hitObjectManager = hitObjectManager;
        }

        internal virtual IncreaseScoreType UpdateInput(Vector2 currentMousePos)
        {
            return GetScorePoints(currentMousePos);
        }
    }
}
