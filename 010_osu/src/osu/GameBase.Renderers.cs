/*
 * What the HUD pieces and renderers ask of the game beside the window: events around a reload of the graphics
 * device's resources (true when the device itself is recreated), so that pieces holding device effects drop
 * them on unload and make them again on reload; the Direct3D 9 path's sprite batch; the DirectX 11 path's
 * frame target (set while frosted sliders sample the frame) and its viewport reset. On OpenGL the batch and
 * the frame target stay null.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.DirectX11;

namespace osu
{
    public partial class GameBase
    {
        internal static event Action<bool> OnUnload;
        internal static event Action<bool> OnReload;

        internal static SpriteBatch spriteBatch;

        internal static Dx11RenderTarget2D RenderTargetDX11;

        internal static void ResetDX11Viewport() => Dx11Renderer?.ResetViewport();
    }
}
