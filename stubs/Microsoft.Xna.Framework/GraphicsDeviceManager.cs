// Stand-in for the XNA framework: GraphicsDeviceManager. It registers itself as the game's graphics
// services, creates the stand-in GraphicsDevice from the preferred back buffer and applies changes
// to it (resetting the device and sizing the window's client bounds).
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public interface IGraphicsDeviceManager
    {
        void CreateDevice();
        bool BeginDraw();
        void EndDraw();
    }

    public partial class GraphicsDeviceManager : IGraphicsDeviceService, IGraphicsDeviceManager, IDisposable
    {
        public const int DefaultBackBufferWidth = 800;
        public const int DefaultBackBufferHeight = 480;

        private readonly Game _game;

        public GraphicsDeviceManager(Game game)
        {
            _game = game ?? throw new ArgumentNullException(nameof(game));

            if (game.Services.GetService(typeof(IGraphicsDeviceManager)) != null)
                throw new ArgumentException("A graphics device manager is already registered for this game.");

            game.Services.AddService(typeof(IGraphicsDeviceManager), this);
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public GraphicsProfile GraphicsProfile { get; set; } = GraphicsProfile.Reach;
        public int PreferredBackBufferWidth { get; set; } = DefaultBackBufferWidth;
        public int PreferredBackBufferHeight { get; set; } = DefaultBackBufferHeight;
        public SurfaceFormat PreferredBackBufferFormat { get; set; } = SurfaceFormat.Color;
        public bool IsFullScreen { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; } = true;

        public event EventHandler<EventArgs> DeviceCreated;

        public void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(GraphicsProfile, CreatePresentationParameters());
            _game.Window.ClientBounds = new Rectangle(0, 0, PreferredBackBufferWidth, PreferredBackBufferHeight);
            DeviceCreated?.Invoke(this, EventArgs.Empty);
        }

        public void ApplyChanges()
        {
            if (GraphicsDevice == null)
            {
                CreateDevice();
                return;
            }

            GraphicsDevice.Reset(CreatePresentationParameters());
            _game.Window.ClientBounds = new Rectangle(0, 0, PreferredBackBufferWidth, PreferredBackBufferHeight);
        }

        public void ToggleFullScreen()
        {
            IsFullScreen = !IsFullScreen;
            ApplyChanges();
        }

        public bool BeginDraw() => GraphicsDevice != null && !GraphicsDevice.IsDisposed;

        public void EndDraw() => GraphicsDevice?.Present();

        private PresentationParameters CreatePresentationParameters() => new PresentationParameters
        {
            BackBufferWidth = PreferredBackBufferWidth,
            BackBufferHeight = PreferredBackBufferHeight,
            BackBufferFormat = PreferredBackBufferFormat,
            IsFullScreen = IsFullScreen,
            DeviceWindowHandle = _game.Window.Handle,
        };

        public void Dispose()
        {
            GraphicsDevice?.Dispose();
        }
    }
}
