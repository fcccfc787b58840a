/*
 * Text sprites written with a sprite font (the player's score and combo, the editor's readouts): the
 * text is rendered in the font's face and size through the TextManager whenever it changes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Renderers;
using Zallevan.Engine.Graphics.Font;
using ZallevanFontFace = Zallevan.Engine.Graphics.Font.FontFace;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        internal SpriteFont Font;

        internal pSprite(SpriteFont font, string text, FieldTypes field, OriginTypes origin, ClockTypes clock, Vector2 startPosition, float depth, bool alwaysDraw, Color colour, object tag = null)
            : this((pTexture)null, field, origin, clock, startPosition, depth, alwaysDraw, colour, tag)
        {
            Font = font;
            Text = text;
        }

        /// <summary>
        /// Renders the text in the sprite font to a new texture, disposing the last one; null for no text.
        /// </summary>
        private pTexture renderFontText()
        {
            localTexture?.Dispose();
            localTexture = null;
            TextChanged = false;
            lastMeasure = Vector2.Zero;
            if (string.IsNullOrEmpty(Text))
                return null;

            ZallevanFontFace face = ZallevanFontFace.TahomaRegular;
            foreach (ZallevanFontFace f in System.Enum.GetValues(typeof(ZallevanFontFace)))
                if (ZallevanFont.GetFontFace(f) == Font.FontName)
                    face = f;

            TextTexture rendered = TextManager.Render(face, Text, Font.Size, Vector2.Zero, Vector2.Zero, Color.White, FontShadowType.None,
                Font.Bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular, TextAlignment.Left, Color.TransparentBlack, Color.TransparentBlack, 0,
                Vector4.Zero, Vector2.Zero, Vector2.Zero);
            if (rendered == null)
                return null;
            localTexture = rendered.Texture;
            lastMeasure = rendered.Measurements;
            return localTexture;
        }
    }
}
