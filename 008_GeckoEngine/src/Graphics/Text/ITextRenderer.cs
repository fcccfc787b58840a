/*
 * Text rendering contract. RenderText returns a texture with its measured size and per-character
 * rectangles. MeasureText returns the same layout data without a texture. Either may return null.
 * Fonts are added as raw bytes with a style, and ClearCache clears the renderer's cache.
 */
using Microsoft.Xna.Framework;
using System.Drawing;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace GeckoEngine.Graphics.Text;

public interface ITextRenderer
{
    bool IsImmediate { get; }

    RenderedText? RenderText(FontFace font, string text, float fontSize, float scale, Vector2 originPosition,
        Vector2 position, Color color, FontShadowType shadow, FontStyle style, TextAlignment alignment,
        Color background, Color border, int borderWidth, Vector4 cornerBounds, Vector2 padding, Vector2 restrictBounds);

    MeasuredText? MeasureText(FontFace font, string text, float fontSize, float scale, FontStyle style,
        TextAlignment alignment, Color background, Vector2 padding, Vector2 restrictBounds);

    void AddFont(byte[] fontData, FontStyle style);

    void ClearCache();
}
