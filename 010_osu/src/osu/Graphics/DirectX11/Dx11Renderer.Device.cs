using System;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D11.Device;

namespace osu.Graphics.DirectX11
{
    internal sealed partial class Dx11Renderer
    {
        /// <summary>
        /// Creates the device and a windowed swap chain the size of the owner's client area (Windows only).
        /// </summary>
        private void CreateDeviceAndSwapChain()
        {
            width = Math.Max(1, owner.ClientSize.Width);
            height = Math.Max(1, owner.ClientSize.Height);

            SwapChainDescription description = new SwapChainDescription
            {
                BufferCount = 1,
                ModeDescription = new ModeDescription(width, height, new Rational(60, 1), Format.R8G8B8A8_UNorm),
                IsWindowed = true,
                OutputHandle = owner.Handle,
                SampleDescription = new SampleDescription(1, 0),
                SwapEffect = SwapEffect.Discard,
                Usage = Usage.RenderTargetOutput
            };

            Device.CreateWithSwapChain(DriverType.Hardware, DeviceCreationFlags.None, description, out device, out swapChain);
            context = device.ImmediateContext;
        }
    }
}
