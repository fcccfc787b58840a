/*
 * Hosts a scrollable area pinned to the bottom-left of the scaled window, backed by a translucent
 * black fill, and forwards drawing and updating to that area only while Visible is true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.GameplayElements;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;

namespace osu.GameModes.Options
{
    class ScrollableOption : DrawableGameComponent
    {
        pScrollableArea area;
        int Width = 500;
        int Height = 800;
        int startHeight = 16;
        public bool Visible { get; set; } = true;
        public ScrollableOption( Game game)
            : base(game)
        {
            // The top sits Height above the scaled window height, so the bottom edge meets the
            // window's bottom; with a scaled height of 768 the top would be at -32.
            area = new pScrollableArea(new RectangleF(0f, GameBase.WindowHeightScaled - Height, Width, Height), Vector2.Zero, true);

            pSprite bg = new pSprite(GameBase.WhitePixel, Vector2.Zero, 0.5f, true, Color.Black) { CurrentScale = 1.6f, UseVectorScale =  true, ViewOffsetImmune = true, VectorScale = new Vector2(Width, Height), CurrentAlpha = 0.8728f };
            area.SpriteManager.Add(bg);
        }

        protected override void Dispose(bool disposing)
        {
            area.Dispose();
            base.Dispose(disposing);
        }

        public override void Draw()
        {
            // While hidden, neither the area nor the base component draws; Update skips both the
            // same way.
            if (Visible)
            {
                area.Draw();
                base.Draw();
            }
        }

        public override void Update()
        {
            if (Visible)
            {
                area.Update();
                base.Update();
            }
        }

    }
}
