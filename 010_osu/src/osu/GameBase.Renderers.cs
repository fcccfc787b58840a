/*
 * What the HUD pieces and renderers ask of the game beside the window: events around a reload of the graphics
 * device's resources (true when the device itself is recreated), so that pieces holding device effects drop
 * them on unload and make them again on reload; the Direct3D 9 path's sprite batch; the DirectX 11 path's
 * frame target (set while frosted sliders sample the frame) and its viewport reset; its control, and the release of
 * the frosted sliders' DirectX 11 resources when it is resized. On OpenGL the batch and the frame targets (the OpenGL
 * one, the Direct3D 9 one with its blur effects) stay null, so frosted sprites draw plain, and the Direct3D pixel shader
 * model is 0.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.DirectX11;
using osu.Graphics.Renderers;

namespace osu
{
    public partial class GameBase
    {
        internal static event Action<bool> OnUnload;
        internal static event Action<bool> OnReload;

        internal static SpriteBatch spriteBatch;

        internal static Dx11RenderTarget2D RenderTargetDX11;

        internal static void ResetDX11Viewport() => Dx11Renderer?.ResetViewport();

        internal static Dx11Control Dx11Control;

        internal static bool IsFullscreen => graphics.IsFullScreen;

        private static System.Drawing.Size? initialDesktopResolution;
        internal static System.Drawing.Size InitialDesktopResolution => initialDesktopResolution ??= System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;

        internal static void DisposeFrostedSlidersDX11Resources() => FrostedSliderRendererDX11.Dispose();

        internal static osu.Graphics.OpenGl.RenderTarget2D RenderTarget;

        internal static RenderTarget2D RenderTargetD3D;
        internal static Effect TextureBlurredD3D, KawaseDownD3D, KawaseUpD3D;
        internal static bool FrostedSlidersD3DReady;
        internal static int PixelShaderVersion;
        internal static int FrostedD3DTargetWidth, FrostedD3DTargetHeight;
    }
}
