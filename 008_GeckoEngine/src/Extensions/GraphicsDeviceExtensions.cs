using Microsoft.Xna.Framework.Graphics;

namespace GeckoEngine.Extensions;

public static class GraphicsDeviceExtensions
{
    /// <summary>
    ///     Quickly fetches the current render target, or null if the backbuffer is being used instead.
    /// </summary>
    public static RenderTarget2D? GetRenderTarget(this GraphicsDevice device)
    {
        RenderTarget2D? target = null;

        var bindings = device.GetRenderTargets();
        if (bindings.Length > 0) target = (RenderTarget2D)bindings[0].RenderTarget;

        return target;
    }
}
