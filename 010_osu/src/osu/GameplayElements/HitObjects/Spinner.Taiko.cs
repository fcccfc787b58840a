/*
 * A spinner as a drum mode shows it: a disc in the middle of the field with the hits still needed written
 * on it, and the speed its hits give the disc.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects
{
    public partial class Spinner
    {
        internal pSprite spriteCircle;
        internal pSpriteText spriteBonus;
        internal double velocityTheoretical;

        internal Spinner(int startTime, int endTime, HitObjectSoundType soundType, bool editor)
            : this(startTime, endTime, soundType)
        {
            spriteCircle = HitCircleOsu.CreateSprite(@"spinner-circle", Position, 200, StartTime, 0.6f, 200);
            if (spriteCircle.Texture == GameBase.WhitePixel)
                spriteCircle.CurrentColour = new Color(80, 80, 120);
            spriteCircle.CurrentAlpha = 0;
            spriteCircle.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, EndTime, EndTime + 150));
            Sprites.Add(spriteCircle);

            spriteBonus = new pSpriteText(rotationRequirement.ToString(), SkinManager.Current.FontScore, SkinManager.Current.FontScoreOverlap,
                                          FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Audio, Position, 0.61f, false, Color.White);
            Sprites.Add(spriteBonus);
        }
    }
}
