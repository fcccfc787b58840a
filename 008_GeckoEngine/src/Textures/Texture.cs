/*
 * Declares an empty abstract base type, which IRenderer.DrawTexture takes as its texture argument.
 */
namespace GeckoEngine.Textures;
public abstract class Texture {}
