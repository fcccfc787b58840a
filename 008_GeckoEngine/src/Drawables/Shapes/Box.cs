/*
 * Draws a solid rectangle of the element's size and colour, using the transform accumulated along
 * the parent chain.
 */
using GeckoEngine.Extensions;
using GeckoEngine.Graphics.Rendering;
using Microsoft.Xna.Framework;
using Color = System.Drawing.Color;

namespace GeckoEngine.Drawables.Shapes;

public class Box : Drawable
{
    public override void Draw(IRenderer renderer)
    {
        renderer.DrawUntextured(DrawInfo, Color, Size, Depth);
    }
}
