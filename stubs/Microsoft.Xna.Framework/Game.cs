// Stand-in for the XNA framework (FNA flavour, with the engine fork's hooks): Game, the frame loop.
// There is no real window or GPU: Run initializes the game (creating the graphics device through its
// manager), then loops Tick (advance time, update, draw) until Exit, and ends by raising Exiting.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public partial class Game : IDisposable
    {
        private readonly Stopwatch _clock = new Stopwatch();
        private TimeSpan _lastTime;
        private IGraphicsDeviceService _graphicsDeviceService;
        private bool _initialized;
        private bool _suppressDraw;
        private bool _disposed;

        /// <summary>The time of the current frame, advanced by AdvanceElapsedTime.</summary>
        protected GameTime gameTime = new GameTime();

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Window = new GameWindow();
            RunApplication = true;

            // Components added once the game is initialized are initialized at once.
            Components.ComponentAdded += (_, e) =>
            {
                if (_initialized)
                    e.GameComponent.Initialize();
            };
        }

        public GameServiceContainer Services { get; }
        public GameComponentCollection Components { get; }
        public GameWindow Window { get; }
        public bool IsActive { get; protected set; } = true;
        public bool IsFixedTimeStep { get; set; } = true;
        public bool IsMouseVisible { get; set; }
        public TimeSpan TargetElapsedTime { get; set; } = TimeSpan.FromTicks(166667);

        /// <summary>True until Exit; the loop runs while it stays true.</summary>
        protected bool RunApplication { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                _graphicsDeviceService ??= (IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService));
                return _graphicsDeviceService?.GraphicsDevice;
            }
        }

        public event EventHandler<EventArgs> Exiting;
        public event EventHandler<EventArgs> Disposed;

        public virtual void Run()
        {
            AssertNotDisposed();
            EnsureInitializedGEXT();

            BeginRun();
            BeforeLoop();

            while (RunApplication)
                Tick();

            EndRun();
            AfterLoop();
        }

        /// <summary>One frame: advance time, update, then draw unless the draw was suppressed.</summary>
        public void Tick()
        {
            AdvanceElapsedTime();
            PollEventsGEXT();
            Update(gameTime);

            if (!ConsumeSuppressedDrawGEXT() && BeginDraw())
            {
                Draw(gameTime);
                EndDraw();
            }
        }

        public void Exit()
        {
            RunApplication = false;
            _suppressDraw = true;
        }

        public void SuppressDraw() => _suppressDraw = true;

        /// <summary>Creates the graphics device and initializes the game, once.</summary>
        protected void EnsureInitializedGEXT()
        {
            if (_initialized)
                return;

            var manager = (IGraphicsDeviceManager)Services.GetService(typeof(IGraphicsDeviceManager));
            if (GraphicsDevice == null)
                manager?.CreateDevice();

            Initialize();
            _initialized = true;
        }

        /// <summary>Window events would be handled here; the stand-in window raises none by itself.</summary>
        protected void PollEventsGEXT()
        {
        }

        /// <summary>Whether a draw was suppressed since the last call; the flag is cleared.</summary>
        protected bool ConsumeSuppressedDrawGEXT()
        {
            bool suppressed = _suppressDraw;
            _suppressDraw = false;
            return suppressed;
        }

        protected void BeforeLoop()
        {
            _clock.Start();
            _lastTime = _clock.Elapsed;
        }

        protected void AfterLoop()
        {
            _clock.Stop();
            OnExiting(this, EventArgs.Empty);
        }

        /// <summary>
        /// With a fixed time step, waits until TargetElapsedTime has passed since the last frame and
        /// advances by exactly that; otherwise advances by the real time that passed.
        /// </summary>
        protected void AdvanceElapsedTime()
        {
            TimeSpan elapsed = _clock.Elapsed - _lastTime;
            if (IsFixedTimeStep && elapsed < TargetElapsedTime)
                Thread.Sleep(TargetElapsedTime - elapsed);

            TimeSpan now = _clock.Elapsed;
            elapsed = IsFixedTimeStep ? TargetElapsedTime : now - _lastTime;
            _lastTime = now;

            gameTime.ElapsedGameTime = elapsed;
            gameTime.TotalGameTime += elapsed;
        }

        protected void AssertNotDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>Initializes the components, then loads content once a graphics device exists.</summary>
        protected virtual void Initialize()
        {
            foreach (IGameComponent component in Components.ToArray())
                component.Initialize();

            if (GraphicsDevice != null)
                LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void BeginRun()
        {
        }

        protected virtual void EndRun()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (IUpdateable component in Components.OfType<IUpdateable>().Where(c => c.Enabled).OrderBy(c => c.UpdateOrder).ToArray())
                component.Update(gameTime);
        }

        protected virtual bool BeginDraw()
        {
            var manager = (IGraphicsDeviceManager)Services.GetService(typeof(IGraphicsDeviceManager));
            return manager == null || manager.BeginDraw();
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IDrawable component in Components.OfType<IDrawable>().Where(c => c.Visible).OrderBy(c => c.DrawOrder).ToArray())
                component.Draw(gameTime);
        }

        protected virtual void EndDraw()
        {
            ((IGraphicsDeviceManager)Services.GetService(typeof(IGraphicsDeviceManager)))?.EndDraw();
        }

        protected virtual void OnExiting(object sender, EventArgs args)
        {
            Exiting?.Invoke(sender, args);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                UnloadContent();

                foreach (IDisposable component in Components.OfType<IDisposable>().ToArray())
                    component.Dispose();

                (Services.GetService(typeof(IGraphicsDeviceManager)) as IDisposable)?.Dispose();
            }

            _disposed = true;
            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }
}
