/*
 * Text of the 2014 and 2016 widgets, rendered through the text renderer in use, with rounded
 * corners and padding, already scaled to the window by the caller.
 */
using System.Drawing;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using Zallevan.Engine.Graphics.Font;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.Graphics.Renderers
{
    public static partial class NativeText
    {
        internal static pTexture CreateTextForDropdown(string text, float size, Vector2 restrictBounds, Color color, FontShadowType shadow, bool bold,
            bool underline, TextAlignment alignment, bool forceAa, out Vector2 measured, Color background, Color border, int borderWidth, bool measureOnly,
            string fontFace, Vector4 cornerBounds, Vector2 padding)
        {
            FontStyle style = (bold ? FontStyle.Bold : 0) | (underline ? FontStyle.Underline : 0);
            TextTexture rendered = TextManager.Render(pText.toFontFace(fontFace), text ?? string.Empty, size, Vector2.Zero, Vector2.Zero, color, shadow,
                style, alignment, background, border, borderWidth, cornerBounds, padding, restrictBounds);

            measured = rendered?.Measurements ?? Vector2.Zero;
            return measureOnly ? null : rendered?.Texture;
        }
    }
}
