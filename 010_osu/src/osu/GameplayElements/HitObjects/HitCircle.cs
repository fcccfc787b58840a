/*
 * A circle to click on time: Hit judges the click by how far it is from the circle's time.
 */
using Microsoft.Xna.Framework;
using osu.Audio;

namespace osu.GameplayElements.HitObjects
{
    public partial class HitCircle : HitObject
    {
        internal HitCircle(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset = 0)
        {
            Position = startPosition;
            StartTime = EndTime = startTime;
            Type = HitObjectType.Normal | (newCombo ? HitObjectType.NewCombo : 0);
            SoundType = soundType;
            ComboOffset = comboOffset;
        }

        internal override IncreaseScoreType Hit()
        {
            if (IsHit)
                return IncreaseScoreType.Ignore;
            IsHit = true;
            Disarm();
            return scoreValue = Judge(AudioEngine.Time - StartTime);
        }
    }
}
