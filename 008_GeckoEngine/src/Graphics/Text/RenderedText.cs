/*
 * A rendered text texture with its measured size and per-character rectangles.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Drawing;

namespace GeckoEngine.Graphics.Text;

public struct RenderedText
{
    public required Texture2D Texture;
    public required Vector2 Measurements;
    public required RectangleF[] CharacterRegions;
}
