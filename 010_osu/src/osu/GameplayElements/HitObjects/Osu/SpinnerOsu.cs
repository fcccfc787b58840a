/*
 * A spinner of the standard mode on screen: a disc in the centre of the field that turns while it is spun,
 * the skin's spinner-circle at its own size, or a placeholder square.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects.Osu
{
    public class SpinnerOsu : Spinner
    {
        internal pSprite SpriteCircle;

        internal SpinnerOsu(int startTime, int endTime, HitObjectSoundType soundType)
            : base(startTime, endTime, soundType)
        {
            SpriteCircle = HitCircleOsu.CreateSprite(@"spinner-circle", Position, 300, StartTime, 0.6f, 300);
            if (SpriteCircle.Texture == GameBase.WhitePixel)
                SpriteCircle.CurrentColour = new Color(80, 80, 120);
            SpriteCircle.CurrentAlpha = 0;
            SpriteCircle.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, EndTime, EndTime + 150));
            Sprites.Add(SpriteCircle);
        }

        internal override IncreaseScoreType GetScorePoints(Vector2 cursorPosition)
        {
            IncreaseScoreType result = base.GetScorePoints(cursorPosition);
            SpriteCircle.CurrentRotation = (float)(rotationCount * 2 * System.Math.PI);
            return result;
        }
    }
}
