/*
 * Rendering contract used by drawables: draw a textured or plain quad from a DrawInfo transform
 * with colour, size and depth, and load a NetVips image as a Texture.
 */
using System.Drawing;
using System.Numerics;
using GeckoEngine.Graphics.Textures;
using NetVips;

namespace GeckoEngine.Graphics.Rendering;

public interface IRenderer
{
    #region Textured Rendering

    void DrawTexture(Texture texture, DrawInfo info, Color color, Vector2 size, float depth);
    void DrawUntextured(DrawInfo info, Color color, Vector2 size, float depth);

    #endregion

    #region Texture Loading

    Texture LoadTexture(NetVips.Image image);

    #endregion
}
