using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        /// <summary>
        /// Of the clickable sprites under the cursor, the one of the lowest priority takes the hover;
        /// among equals, the one drawn on top.
        /// </summary>
        internal int HoverPriority;

        /// <summary>
        /// Takes a press only when it was already hovered before the press (so a sprite that just
        /// appeared under the cursor, or a tap without a hover, does not click it).
        /// </summary>
        internal bool ClickRequiresConfirmation;

        internal pSprite(pTexture texture, FieldTypes field, OriginTypes origin, ClockTypes clock, Vector2 startPosition)
            : this(texture, field, origin, clock, startPosition, 1, false, Color.White)
        {
        }

        /// <summary>
        /// Raises OnClick, with the click effect only when asked for.
        /// </summary>
        internal void Click(bool withEffect)
        {
            if (withEffect)
                Click();
            else
                OnClick?.Invoke(this, EventArgs.Empty);
        }
    }
}
