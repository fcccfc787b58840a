/*
 * A GDI text renderer that picks cheaper drawing settings (antialiased text hint, low
 * interpolation, no smoothing) and inherits everything else from GdiTextRenderer.
 */
using System.Drawing.Drawing2D;
using Microsoft.Xna.Framework.Graphics;
using SystemDrawingText = System.Drawing.Text.TextRenderingHint;

namespace GeckoEngine.Graphics.Text.Native;

public class FastGdiTextRenderer(GraphicsDevice graphicsDevice) : GdiTextRenderer(graphicsDevice)
{
    protected override SystemDrawingText TextRenderingHint => SystemDrawingText.AntiAlias;
    protected override InterpolationMode InterpolationMode => InterpolationMode.Low;
    protected override SmoothingMode SmoothingMode => SmoothingMode.None;
}
