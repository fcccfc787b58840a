/*
 * A circle of the standard mode on screen: the circle fades in as its approach circle closes on it over
 * the pre-empt time, and fades when it is judged or its hit window has passed. The circle and approach
 * art are blank placeholders in the combo colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects.Osu
{
    public class HitCircleOsu : HitCircle
    {
        internal pSprite SpriteHitCircle;
        internal pSprite SpriteApproachCircle;

        internal HitCircleOsu(Vector2 startPosition, int startTime, bool newCombo)
            : this(startPosition, startTime, newCombo, HitObjectSoundType.Normal, 0)
        {
        }

        internal HitCircleOsu(Vector2 pos, int startTime, bool newCombo, bool addWhistle, bool addFinish, bool addClap, int comboOffset)
            : this(pos, startTime, newCombo, HitObjectSoundType.Normal | (addWhistle ? HitObjectSoundType.Whistle : 0) | (addFinish ? HitObjectSoundType.Finish : 0) | (addClap ? HitObjectSoundType.Clap : 0), comboOffset)
        {
        }

        internal HitCircleOsu(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset)
            : base(startPosition, startTime, newCombo, soundType, comboOffset)
        {
            float diameter = HitObjectManager.HitObjectRadius * 2;
            SpriteHitCircle = CreateSprite(Position, diameter, StartTime, 0.6f);
            SpriteHitCircle.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, StartTime + HitObjectManager.hitWindow50, StartTime + HitObjectManager.hitWindow50 + 150));

            SpriteApproachCircle = CreateSprite(Position, diameter, StartTime, 0.59f);
            SpriteApproachCircle.Transformations.Add(new Transformation(TransformationType.Scale, diameter * 3, diameter, StartTime - HitObjectManager.PreEmpt, StartTime));
            SpriteApproachCircle.Transformations.Add(new Transformation(TransformationType.Fade, 0.4f, 0, StartTime, StartTime + 50));

            Sprites.Add(SpriteApproachCircle);
            Sprites.Add(SpriteHitCircle);
        }

        /// <summary>
        /// A placeholder square of the given size on the gamefield that fades in over the approach to startTime;
        /// earlier objects lie above later ones.
        /// </summary>
        internal static pSprite CreateSprite(Vector2 position, float size, int startTime, float depth)
        {
            pSprite p = new pSprite(GameBase.WhitePixel, FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Audio, position, depth - startTime / 1e9f, false, Color.White);
            p.CurrentScale = size;
            p.CurrentAlpha = 0;
            p.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime - HitObjectManager.PreEmpt, startTime - HitObjectManager.PreEmpt + 400));
            return p;
        }
    }
}
