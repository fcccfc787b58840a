/*
 * The tooltip beside the cursor, over everything: a sprite with a ToolTip shows its text while it is hovered.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu
{
    public partial class GameBase
    {
        private static pTooltip tooltip;

        internal static void ShowTooltip(string text)
        {
            if (spriteManagerOverlayHighest == null)
                return;
            if (tooltip == null)
                spriteManagerOverlayHighest.Add(tooltip = new pTooltip(string.Empty, 9, Vector2.Zero, Vector2.Zero, 1, true, Color.White));
            tooltip.Text = text;
        }
    }
}
