/*
 * A fruit of the fruits mode: it falls from the top of the field to the catcher's line, which it reaches at
 * its time, and is caught (ValidHit, set by whoever judges it) when the catcher stands under it then. A caught
 * fruit is a 300, one that falls past a miss. Its art is the skin's fruit-<kind>.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Play.Rulesets.Catch;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects.Fruits
{
    public class HitCircleFruits : HitCircle
    {
        internal bool ValidHit;
        internal IncreaseScoreType hitValue;
        internal readonly string Fruit;

        /// <summary>
        /// How much farther the dashing catcher could go on its way to the next fruit; below zero it cannot
        /// reach it in time, and the next fruit is this one's hyper dash target.
        /// </summary>
        internal float DistanceToHyperDash = float.MaxValue;
        internal HitCircleFruits HyperDashTarget;

        internal bool HyperDash => IsHyperDash();

        public HitCircleFruits(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, string fruit)
            : base(new Vector2(startPosition.X, Catcher.Y), startTime, newCombo, soundType)
        {
            Fruit = fruit;
            float size = HitObjectManager.HitObjectRadius * 2;
            pSprite p = HitCircleOsu.CreateSprite(@"fruit-" + fruit, new Vector2(Position.X, -size), size, StartTime, 0.6f);
            int fallTime = HitObjectManager.PreEmpt;
            float below = 384 + size - Catcher.Y;
            p.Transformations.Add(new Transformation(new Vector2(Position.X, -size), Position, StartTime - fallTime, StartTime));
            p.Transformations.Add(new Transformation(Position, new Vector2(Position.X, Position.Y + below), StartTime, StartTime + (int)(fallTime * below / (Catcher.Y + size))));
            Sprites.Add(p);
        }

        internal bool IsHyperDash()
        {
            return HyperDashTarget != null;
        }

        internal override void SetColour(Color colour)
        {
            foreach (pSprite p in SpriteCollection)
                p.CurrentColour = new Color(colour.R, colour.G, colour.B, (byte)(p.CurrentAlpha * 255));
        }

        internal override IncreaseScoreType Hit()
        {
            IsHit = true;
            hitValue = ValidHit ? IncreaseScoreType.Hit300 : IncreaseScoreType.Miss;
            if (ValidHit)
                PlaySound();
            HitAnimation(hitValue > 0);
            return hitValue;
        }

        /// <summary>
        /// A caught fruit vanishes into the catcher; a missed one fades as it falls on.
        /// </summary>
        internal void HitAnimation(bool caught)
        {
            int now = StartTime;
            foreach (pSprite p in SpriteCollection)
            {
                if (caught)
                    p.Transformations.RemoveAll(t => t.Time1 >= now);
                p.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, now, now + (caught ? 100 : 300)));
            }
        }
    }
}
