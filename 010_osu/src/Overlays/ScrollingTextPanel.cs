/*
 * Turns the text source's non-empty lines into a stack of text sprites: each new sprite sits
 * bottom-left at a shared anchor, pushes every earlier one down by its own height, fades out, and
 * swaps its blue background for a dark one shortly after appearing.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics.Renderers;

namespace Overlays
{
    internal sealed class ScrollingTextPanel : TransformableCollection
    {
        /// <summary>
        /// Shared anchor for every new line; at its initial zero Y it adds nothing to the downward
        /// shift applied to older sprites.
        /// </summary>
        static Vector2 pos = new Vector2(0, 0);
        static Color col1 = new Color(0, 0, 0, 180);
        static Color col2 = new Color(50, 176, 255, 180);

        internal bool IsActive
        {
            get
            {
                return active;
            }
        }

        internal override void CreateLines()
        {
            base.CreateLines();

            if (this.spriteManager != null)
                this.spriteManager.Alpha = (this.IsActive ? 1 : 0);

            foreach (string line in this.textSource.GetLines())
            {
                if (string.IsNullOrEmpty(line))
                    continue;

                var text = new TextSprite(line, 9, pos, 1, false, Color.White);
                text.Field = FieldTypes.Standard;
                text.TextBounds = new Vector2(700, 0);
                text.Origin = Origins.BottomLeft;
                text.TextShadow = false;
                text.SetBackgroundColor(col2);
                text.AlwaysDraw = false;
                text.Refresh(true);
                // Example: a line measuring 12.5 high at a window ratio of 1 moves each earlier
                // sprite down by 12.5 / 0.625 = 20.
                this.spriteManager.SpriteList.ForEach(s => s.Position.Y += pos.Y + text.MeasureText().Y / 0.625f / GameBase.WindowRatio);
                this.spriteManager.Add(text);
                text.FadeOut(15000, EasingTypes.Out);
                GameBase.Scheduler.AddDelayed(() => text.SetBackgroundColor(col1), 320, false);
            }
        }
    }
}
