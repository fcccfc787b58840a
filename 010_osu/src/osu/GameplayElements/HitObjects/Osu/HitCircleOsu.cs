/*
 * A circle of the standard mode on screen: the circle fades in as its approach circle closes on it over
 * the pre-empt time, and fades when it is judged or its hit window has passed. With Hidden it has no approach
 * circle, fades in over the first 40% of the pre-empt and out over the next 30%. The circle, its overlay and
 * the approach circle are the skin's (or the beatmap's) hitcircle, hitcircleoverlay and approachcircle;
 * where neither has one, a blank placeholder square stands for it (none for the overlay).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Scoring;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common;

namespace osu.GameplayElements.HitObjects.Osu
{
    public class HitCircleOsu : HitCircle
    {
        internal pSprite SpriteHitCircle;
        internal pSprite SpriteApproachCircle;
        internal pSprite SpriteHitCircleOverlay;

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
            SpriteHitCircle = CreateSprite(@"hitcircle", Position, diameter, StartTime, 0.6f);
            fadeOut(SpriteHitCircle);

            SpriteApproachCircle = CreateSprite(@"approachcircle", Position, diameter, StartTime, 0.59f);
            float scale = SpriteApproachCircle.CurrentScale;
            SpriteApproachCircle.Transformations.Add(new Transformation(TransformationType.Scale, scale * 3, scale, StartTime - HitObjectManager.PreEmpt, StartTime));
            SpriteApproachCircle.Transformations.Add(new Transformation(TransformationType.Fade, 0.4f, 0, StartTime, StartTime + 50));

            if (!Hidden)
                Sprites.Add(SpriteApproachCircle);
            Sprites.Add(SpriteHitCircle);

            if (SkinArt(@"hitcircleoverlay") != null)
            {
                SpriteHitCircleOverlay = CreateSprite(@"hitcircleoverlay", Position, diameter, StartTime, 0.6f + 1e-7f);
                fadeOut(SpriteHitCircleOverlay);
                Sprites.Add(SpriteHitCircleOverlay);
            }
        }

        /// <summary>
        /// Tints the circle and its approach circle; the overlay keeps the skin's own colours.
        /// </summary>
        internal override void SetColour(Color colour)
        {
            Colour = colour;
            foreach (pSprite p in new[] { SpriteHitCircle, SpriteApproachCircle })
                p.CurrentColour = new Color(colour.R, colour.G, colour.B, (byte)(p.CurrentAlpha * 255));
        }

        /// <summary>
        /// Whether the play, or the replay shown, has Hidden.
        /// </summary>
        internal static bool Hidden => ModManager.CheckActive(HitObjectManager.PlayMods, Mods.Hidden);

        private void fadeOut(pSprite p)
        {
            if (!Hidden)
            {
                p.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, StartTime + HitObjectManager.hitWindow50, StartTime + HitObjectManager.hitWindow50 + 150));
                return;
            }
            int shown = StartTime - HitObjectManager.PreEmpt * 3 / 5;
            p.Transformations[0] = new Transformation(TransformationType.Fade, 0, 1, StartTime - HitObjectManager.PreEmpt, shown);
            p.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, shown, shown + HitObjectManager.PreEmpt * 3 / 10));
        }

        /// <summary>
        /// The current beatmap's or skin's image of that name; null where neither has one (the game's own art
        /// is blank).
        /// </summary>
        internal static pTexture SkinArt(string name)
        {
            return SkinManager.Load(name, SkinSource.Beatmap | SkinSource.Skin);
        }

        /// <summary>
        /// A sprite of the given size on the gamefield that fades in over the approach to startTime; earlier
        /// objects lie above later ones. It shows the skin's image of that name, whose artSize pixels (128 for
        /// a circle's art) span the size, or else a placeholder square.
        /// </summary>
        internal static pSprite CreateSprite(string name, Vector2 position, float size, int startTime, float depth, float artSize = 128)
        {
            pTexture art = SkinArt(name);
            pSprite p = new pSprite(art ?? GameBase.WhitePixel, FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Audio, position, depth - startTime / 1e9f, false, Color.White);
            p.CurrentScale = art != null ? size / artSize : size;
            p.CurrentAlpha = 0;
            p.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime - HitObjectManager.PreEmpt, startTime - HitObjectManager.PreEmpt + 400));
            return p;
        }
    }
}
