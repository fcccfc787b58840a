/*
 * Slider start circle whose hit can never count as a plain miss: Hit passes a positive base result
 * through and turns anything else into MissHpOnly, which costs health only.
 */
using Microsoft.Xna.Framework;
using osu.GameModes.Play.Rulesets;

namespace osu.GameplayElements.HitObjects.Osu
{
    public class HitCircleSliderStart : HitCircleOsu
    {
        internal HitCircleSliderStart(Vector2 startPosition, int startTime, bool newCombo)
            : base(startPosition, startTime, newCombo)
        { }
        internal HitCircleSliderStart(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset)
            : base(startPosition, startTime, newCombo, soundType, comboOffset)
        { }

        internal HitCircleSliderStart(Vector2 pos, int startTime, bool newCombo, 
                                      bool addWhistle, bool addFinish, bool addClap, int comboOffset)
            : base(pos, startTime, newCombo, addWhistle, addFinish, addClap, comboOffset)
        {
        }

        internal override IncreaseScoreType Hit()
        {
            IncreaseScoreType result = base.Hit();

            // A base result of zero, such as a miss, becomes MissHpOnly; any positive score type
            // is returned as is.
            return result > 0 ? result : IncreaseScoreType.MissHpOnly;
        }
    }
}
