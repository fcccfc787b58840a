/*
 * Base type exposing only pixel dimensions for texture wrappers.
 */
namespace GeckoEngine.Graphics.Textures;

public abstract class Texture
{
    public abstract int Width { get; }
    public abstract int Height { get; }
}
