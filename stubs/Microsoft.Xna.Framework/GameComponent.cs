// Stand-in for the XNA framework: game components, updated and drawn by their Game in order.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
    }

    public partial class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; }
        public bool Enabled { get; set; } = true;
        public int UpdateOrder { get; set; }

        public event EventHandler<EventArgs> Disposed;

        public virtual void Initialize()
        {
        }

        /// <summary>Calls the parameterless Update, which older components override instead.</summary>
        public virtual void Update(GameTime gameTime)
        {
            Update();
        }

        public virtual void Update()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Disposed?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool _contentLoaded;

        public DrawableGameComponent(Game game) : base(game)
        {
        }

        public GraphicsDevice GraphicsDevice => Game.GraphicsDevice;
        public bool Visible { get; set; } = true;
        public int DrawOrder { get; set; }

        /// <summary>Loads the component's content the first time it is initialized.</summary>
        public override void Initialize()
        {
            base.Initialize();
            if (_contentLoaded)
                return;

            _contentLoaded = true;
            LoadContent();
        }

        /// <summary>Calls the parameterless Draw, which older components override instead.</summary>
        public virtual void Draw(GameTime gameTime)
        {
            Draw();
        }

        public virtual void Draw()
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _contentLoaded)
                UnloadContent();
            base.Dispose(disposing);
        }
    }

    public class GameComponentCollectionEventArgs(IGameComponent gameComponent) : EventArgs
    {
        public IGameComponent GameComponent { get; } = gameComponent;
    }

    public class GameComponentCollection : Collection<IGameComponent>
    {
        public event EventHandler<GameComponentCollectionEventArgs> ComponentAdded;
        public event EventHandler<GameComponentCollectionEventArgs> ComponentRemoved;

        protected override void InsertItem(int index, IGameComponent item)
        {
            if (Contains(item))
                throw new ArgumentException("The component is already in the collection.");

            base.InsertItem(index, item);
            ComponentAdded?.Invoke(this, new GameComponentCollectionEventArgs(item));
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent item = this[index];
            base.RemoveItem(index);
            ComponentRemoved?.Invoke(this, new GameComponentCollectionEventArgs(item));
        }
    }
}
