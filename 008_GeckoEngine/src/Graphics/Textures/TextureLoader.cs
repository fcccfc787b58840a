/*
 * Decodes image files or streams with NetVips and hands the image to the renderer, which decides
 * what Texture to build.
 */
using System.IO;
using GeckoEngine.Graphics.Textures;
using GeckoEngine.Graphics.Rendering;
using JetBrains.Annotations;
using NetVips;

namespace GeckoEngine.Graphics.Textures;

public class TextureLoader(IRenderer renderer)
{
    private readonly IRenderer _renderer = renderer;

    public Texture? LoadFromFile(string filename)
    {
        // A missing file yields null instead of an exception.
        if (!File.Exists(filename))
            return null;

        using Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
        return LoadFromStream(stream);
    }

    public Texture? LoadFromStream(Stream stream)
    {
        using Image? image = Image.NewFromStream(stream);
        return _renderer.LoadTexture(image);
    }
}
