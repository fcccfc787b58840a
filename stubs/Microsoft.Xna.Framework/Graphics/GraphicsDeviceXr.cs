// Stand-in for the XNA framework (the engine fork's OpenXR hooks on GraphicsDevice). The stand-in device
// has no XR runtime behind it, so no session or swapchain is ever created.
using System;
using Silk.NET.OpenXR;

namespace Microsoft.Xna.Framework.Graphics
{
    public partial class GraphicsDevice
    {
        public Session? CreateXrSession(SessionCreateInfo createInfo) => null;

        public Swapchain? CreateXrSwapchain(Session session, int width, int height, out RenderTarget2D[] textures, out nint textureHandle)
        {
            textures = Array.Empty<RenderTarget2D>();
            textureHandle = 0;
            return null;
        }

        public void DestroyXrSwapchain(Swapchain swapchain, nint textureHandle)
        {
        }
    }
}
