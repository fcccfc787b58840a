/*
 * Result of TextManager.Render: a texture, which may be null, with its measured size and
 * per-character regions.
 */
using Microsoft.Xna.Framework;
using RectangleF = System.Drawing.RectangleF;

namespace osu.Graphics;

public class TextTexture
{
    public required pTexture Texture;
    public required Vector2 Measurements;
    public required RectangleF[] CharacterRegions;
}
