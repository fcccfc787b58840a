using System.Drawing;
using Microsoft.Xna.Framework;

namespace Zallevan.Engine.Graphics.Font;

public class RenderedText
{
    public Bitmap Bitmap { get; init; }
    public Vector2 Measurements { get; init; }
    public RectangleF[] CharacterRegions { get; init; }
}
