/*
 * Draws a texture with the element's transform. Assigning a non-null texture resizes the element
 * to the texture's width and height.
 */
using GeckoEngine.Graphics.Rendering;
using GeckoEngine.Graphics.Textures;

namespace GeckoEngine.Drawables;

public class Sprite : Drawable
{
    private Texture? _texture;

    public Sprite(Texture? texture)
    {
        Texture = texture;
    }

    public Texture? Texture
    {
        get => _texture;
        set
        {
            _texture = value;

            // A null texture keeps the previous size, and Draw then skips the element.
            if (_texture == null) return;
            Width = _texture.Width;
            Height = _texture.Height;
        }
    }

    public override void Draw(IRenderer renderer)
    {
        if (Texture == null) return;

        renderer.DrawTexture(Texture, DrawInfo, Color, Size, Depth);
    }
}
