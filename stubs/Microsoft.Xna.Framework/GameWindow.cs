// Stand-in for the XNA framework: GameWindow. Plain, as there is no native window: it has no handle and
// its client bounds follow the back buffer the graphics device manager applies. A host with a real
// window derives from it and reports its window's bounds, handle and events.
using System;

namespace Microsoft.Xna.Framework
{
    public partial class GameWindow
    {
        private string title = "";
        private Rectangle clientBounds;

        public virtual IntPtr Handle { get; protected set; }
        public bool AllowUserResizing { get; set; }
        public virtual bool IsMinimized => false;

        public string Title
        {
            get => title;
            set
            {
                title = value;
                SetTitle(value);
            }
        }

        public virtual Rectangle ClientBounds
        {
            get => clientBounds;
            protected internal set => clientBounds = value;
        }

        public event EventHandler<EventArgs> ClientSizeChanged;
        public event EventHandler<EventArgs> ScreenDeviceNameChanged;
        public event EventHandler<EventArgs> Activated;
        public event EventHandler<EventArgs> Deactivated;
        public event EventHandler<EventArgs> Paint;

        protected virtual void SetTitle(string title)
        {
        }

        /// <summary>Raised when the user resizes the window.</summary>
        protected void OnClientSizeChanged() => ClientSizeChanged?.Invoke(this, EventArgs.Empty);

        protected void OnScreenDeviceNameChanged() => ScreenDeviceNameChanged?.Invoke(this, EventArgs.Empty);

        protected void OnActivated() => Activated?.Invoke(this, EventArgs.Empty);

        protected void OnDeactivated() => Deactivated?.Invoke(this, EventArgs.Empty);

        protected void OnPaint() => Paint?.Invoke(this, EventArgs.Empty);
    }
}
