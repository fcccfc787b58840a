/*
 * Draws text straight through a FontStashSharp font system onto a supplied renderer, and produces
 * no bitmap. Fonts are fed into one shared FontSystem by AddFont. RenderText and MeasureText both
 * pick a dynamic font from it by size, and RenderText wraps the drawing in the renderer's Begin
 * and End. XNA vectors and colours are reinterpreted as System.Numerics and FontStashSharp types
 * by bit casting.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using FontStashSharp;
using FontStashSharp.Interfaces;
using FontStashSharp.RichText;
using Zallevan.Engine.Graphics.Font.Renderers.Native;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace Zallevan.Engine.Graphics.Font.Renderers.FontStash;

public class FontStashTextRenderer : ITextRenderer
{
    /// <summary>
    /// Receives the glyph output; its Begin and End bracket each RenderText call.
    /// </summary>
    private IZallevanFontStashRenderer renderer;
    /// <summary>
    /// Holds every font added through AddFont; ClearCache resets it.
    /// </summary>
    private FontSystem fontSystem;

    public FontStashTextRenderer(IZallevanFontStashRenderer renderer)
    {
        this.renderer = renderer;

        fontSystem = new FontSystem();
    }

    public bool IsImmediate => true;

    public RenderedText? RenderText
    (
        FontFace font,
        string text,
        float fontSize,
        float scale,
        Vector2 originPosition,
        Vector2 position,
        Color color,
        FontShadowType shadow,
        FontStyle style,
        TextAlignment alignment,
        Color background,
        Color border,
        int borderWidth,
        Vector4 cornerBounds,
        Vector2 padding,
        Vector2 restrictBounds
    )
    {
        // The requested size is divided by 0.75 before lookup, so 12 becomes 16; MeasureText uses
        // the same conversion, so both agree on size.
        var sizeScale = fontSize / 0.75f;
        var dynamicFont = fontSystem.GetFont(sizeScale);

        // No font is available at this size, so nothing is drawn and the caller gets null.
        if (dynamicFont == null)
            return null;

        // Bit casts only reinterpret memory, so they rely on the XNA and System.Numerics vector
        // and colour types sharing the same field layout.
        var numericsPosition = Unsafe.BitCast<Vector2, System.Numerics.Vector2>(position);
        var origin = Unsafe.BitCast<Vector2, System.Numerics.Vector2>(originPosition);
        var horizontalAlignment = (TextHorizontalAlignment)alignment;
        var fsColor = Unsafe.BitCast<Color, FSColor>(color);
        // The layout box is the restriction plus padding on both sides, e.g. 200 wide with padding
        // 5 gives 210; a total of zero becomes null, leaving that axis unbounded.
        int width = (int)(restrictBounds.X + padding.X * 2);
        int height = (int)(restrictBounds.Y + padding.Y * 2);

        var richTextLayout = new RichTextLayout
        {
            Font = dynamicFont, Text = text, SupportsCommands = false,
            Width = (width == 0) ? null : width,
            Height = (height == 0) ? null : height,
            CalculateGlyphs = false
        };

        // Draw runs between the renderer's Begin and End for this one string.
        renderer.Begin();
        richTextLayout.Draw(renderer, numericsPosition, fsColor, scale: new System.Numerics.Vector2(scale), origin: origin,
            horizontalAlignment: horizontalAlignment);
        renderer.End();

        // The size is measured on the raw text at unit scale and then multiplied by scale, so the
        // Width and Height wrapping set on the layout play no part. No bitmap is returned because
        // the text is already drawn.
        var size = dynamicFont.MeasureString(text);

        return new RenderedText
        {
            Bitmap = null, Measurements = Unsafe.BitCast<System.Numerics.Vector2, Vector2>(size * scale),
            CharacterRegions = []
        };
    }

    public MeasuredText? MeasureText
    (
        FontFace font,
        string text,
        float fontSize,
        float scale,
        FontStyle style,
        TextAlignment alignment,
        Color background,
        Vector2 padding,
        Vector2 restrictBounds
    )
    {
        // Uses the same 0.75 size conversion as RenderText, but passes scale into MeasureString
        // instead of multiplying afterwards.
        var dynamicFont = fontSystem.GetFont(fontSize / 0.75f);

        if (dynamicFont == null)
            return null;

        return new MeasuredText
        {
            Measurements = Unsafe.BitCast<System.Numerics.Vector2, Vector2>(
                dynamicFont.MeasureString(text, new System.Numerics.Vector2(scale))),
            CharacterRegions = [],
        };
    }

    /// <summary>
    /// Every font goes into the one FontSystem, so later lookups search all added fonts together.
    /// </summary>
    public void AddFont(byte[] fontData, FontStyle style) => fontSystem.AddFont(fontData);

    public void ClearCache() => fontSystem.Reset();
}
