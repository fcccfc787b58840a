using System;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D11.Device;

namespace osu.Graphics.DirectX11
{
    /// <summary>
    /// A texture the DirectX 11 renderer can draw into (with its own depth buffer) and then sample from.
    /// </summary>
    internal sealed class Dx11RenderTarget2D : IDisposable
    {
        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// The target's colour texture as the program's texture, sampled through its TextureDx11.
        /// </summary>
        internal pTexture Texture { get; private set; }
        internal RenderTargetView RenderTargetView { get; private set; }
        internal ShaderResourceView View { get; private set; }
        internal DepthStencilView DepthStencilView { get; private set; }

        private Texture2D colourTexture;
        private Texture2D depthTexture;

        internal Dx11RenderTarget2D(Device device, int width, int height)
        {
            Width = Math.Max(1, width);
            Height = Math.Max(1, height);

            colourTexture = new Texture2D(device, description(Format.B8G8R8A8_UNorm, BindFlags.RenderTarget | BindFlags.ShaderResource));
            RenderTargetView = new RenderTargetView(device, colourTexture);
            View = new ShaderResourceView(device, colourTexture);
            Texture = new pTexture(Width, Height) { TextureDx11 = Dx11Texture.FromTexture2D(device, colourTexture, Width, Height) };

            depthTexture = new Texture2D(device, description(Format.D24_UNorm_S8_UInt, BindFlags.DepthStencil));
            DepthStencilView = new DepthStencilView(device, depthTexture);
        }

        private Texture2DDescription description(Format format, BindFlags bindFlags) => new Texture2DDescription
        {
            Width = Width,
            Height = Height,
            MipLevels = 1,
            ArraySize = 1,
            Format = format,
            SampleDescription = new SampleDescription(1, 0),
            Usage = ResourceUsage.Default,
            BindFlags = bindFlags,
            CpuAccessFlags = CpuAccessFlags.None,
            OptionFlags = ResourceOptionFlags.None
        };

        public void Dispose()
        {
            DepthStencilView?.Dispose();
            depthTexture?.Dispose();
            View?.Dispose();
            RenderTargetView?.Dispose();
            Texture?.TextureDx11?.Dispose();
        }
    }
}
