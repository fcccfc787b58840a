/*
 * Pairs a loaded texture with a flag and holds no behaviour of its own.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GeckoEngine.Gui;

public sealed class TextureInfo
{
    public Texture2D Texture { get; set; } = null!;
    public bool IsManaged { get; set; }
}
