using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameModes.Online
{
    internal partial class MatchSetup
    {
        /// <summary>
        /// Swings a bell over the match, to the side flip names, with the count of rings so far.
        /// </summary>
        internal void RingBell(bool flip, ulong ringCount)
        {
            pText bell = new pText("ding! x" + ringCount, 24, new Vector2(320, 60), 1, true, Color.Yellow);
            bell.Origin = OriginTypes.Centre;
            float swing = flip ? -0.3f : 0.3f;
            bell.Transformations.Add(new Transformation(TransformationType.Rotation, swing, 0, GameBase.Time, GameBase.Time + 400, EasingTypes.Out));
            bell.FadeOut(1500, EasingTypes.None, 500);
            spriteManager.Add(bell);
        }
    }
}
