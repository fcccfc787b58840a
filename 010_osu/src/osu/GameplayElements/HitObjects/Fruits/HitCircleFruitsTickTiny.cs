/*
 * Defines the smallest droplet: a "drop" sprite at 0.4 scale that spins from zero and does not
 * count toward combo. A valid hit scores FruitTickTiny; otherwise it scores FruitTickTinyMiss, and
 * no sound is played in either case.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using osu.GameModes.Play.Rulesets;
using osu.GameplayElements.Scoring;
using osu.Audio;
using osu.GameModes.Play;
namespace osu.GameplayElements.HitObjects.Fruits
{
    public class HitCircleFruitsTickTiny : HitCircleFruits
    {
        internal override bool CountCombo { get { return false; } }

        public HitCircleFruitsTickTiny(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, string fruit)
            : base(startPosition, startTime, newCombo, soundType, "drop")
        {
            SpriteCollection.ForEach(delegate(pSprite s) { s.CurrentScale *= 0.4f; });

            Transformation rotate = new Transformation(TransformationType.Rotation, 0f, 0f, StartTime - HitObjectManager.PreEmpt, StartTime + 2000);
            // Rotates by Duration / 200 from zero, for example 15 over a 3000 ms duration.
            rotate.EndFloat = rotate.Duration / 200f;

            SpriteCollection.ForEach(delegate(pSprite s) { s.Transformations.Add(rotate); });
        }

        internal override void PlaySound()
        {
            AudioEngine.PlaySample(AudioEngine.s_SliderTick, AudioEngine.VolumeSample);
        }

        internal override IncreaseScoreType Hit()
        {
            IsHit = true;

            hitValue = ValidHit ? IncreaseScoreType.FruitTickTiny : IncreaseScoreType.FruitTickTinyMiss;

            HitAnimation(hitValue > 0);
            
            return hitValue;
        }
    }
}
