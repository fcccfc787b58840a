/*
 * One toast: its text on a box of its colour at the bottom right of the screen, tagged "notice".
 * It fades in, stays for Duration ms and fades out; a click runs its action and hides it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu_common.Helpers;

namespace osu.Graphics.Notifications
{
    internal class Notification
    {
        internal readonly string Text;
        internal readonly int Duration;
        internal readonly Color Background;
        internal readonly VoidDelegate Action;

        internal int DisplayTime;
        internal readonly List<pSprite> SpriteCollection = new List<pSprite>();

        internal Notification(string text, int duration, Color background, VoidDelegate action)
        {
            Text = text;
            Duration = duration;
            Background = background;
            Action = action;
        }

        /// <summary>
        /// Builds the sprites, shown from now on, and returns the height older notices move up by.
        /// </summary>
        internal float Display()
        {
            DisplayTime = GameBase.Time;

            pText text = new pText(Text, 12, new Vector2(GameBase.WindowWidthScaled - 5, 475), new Vector2(200, 0), 0.99f, false, Color.White, false);
            text.OriginType = OriginTypes.BottomRight;
            text.BackgroundColour = Background;
            text.Tag = "notice";
            text.IsClickable = true;
            text.OnClick += (sender, e) =>
            {
                Action?.Invoke();
                text.FadeOut(50, EasingTypes.None, 0);
                text.AlwaysDraw = false;
            };

            text.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, DisplayTime, DisplayTime + 200));
            text.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, DisplayTime + Duration, DisplayTime + Duration + 500));
            SpriteCollection.Add(text);

            return text.MeasureText(false).Y + 5;
        }
    }
}
