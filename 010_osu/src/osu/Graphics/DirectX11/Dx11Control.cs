/*
 * Hosts a DirectX 11 renderer inside a Windows Forms control and hands the game loop BeginFrame
 * and EndFrame to call, in that order, each frame. The renderer is created lazily on the first
 * frame where the control has a nonzero size. The control and renderer are published through
 * GameBase static fields, and both are torn down when the window handle is destroyed or the
 * control is disposed. ResizeDX11 lays out the form and control, then resizes the renderer only
 * when the area is nonempty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using osu.Configuration;

namespace osu.Graphics.DirectX11
{
    /// <summary>
    /// A Windows Forms control that hosts the Dx11Renderer and exposes
    /// BeginFrame / EndFrame for the game loop.
    /// </summary>
    internal sealed class Dx11Control : UserControl
    {
        private Dx11Renderer renderer;

        public Dx11Control()
        {
            // Opaque with all painting in WM_PAINT and no double buffering keeps Windows Forms
            // from painting its own background or buffer over the renderer's output.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            DoubleBuffered = false;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Only the control is published here; the renderer is not built until BeginFrame runs.
            GameBase.Dx11Control = this;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            DisposeRenderer();
            base.OnHandleDestroyed(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // An empty client area skips the renderer resize entirely.
            if (Width <= 0 || Height <= 0)
                return;

            renderer?.Resize();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Intentionally left blank; the renderer draws the surface.
        }

        internal void InitializeDX11()
        {
            // Returns early when a renderer already exists, because BeginFrame calls this every
            // frame.
            if (renderer != null)
                return;

            renderer = new Dx11Renderer(this);
            GameBase.Dx11Renderer = renderer;
            // Runs a full layout pass so the new renderer starts at the current window size.
            ResizeDX11(null, null);
        }

        internal void ResizeDX11(object sender, EventArgs e)
        {
            // Example: with the editor menu visible at height 24 and a 800x600 window, the form
            // client becomes 800x624 and the control sits at y=24 at 800x600; with letterboxing on
            // a 1920x1080 desktop, the form is 1920x1080 and the control 1920x1056.
            int yOffset = GameBase.MenuVisible && GameBase.EditorControl != null ? GameBase.EditorControl.Height : 0;
            bool letterboxingEnabled = ConfigManager.sLetterboxing.Value && GameBase.IsFullscreen;

            Location = new Point(0, yOffset);

            if (letterboxingEnabled)
            {
                GameBase.Form.ClientSize = new Size(GameBase.InitialDesktopResolution.Width, GameBase.InitialDesktopResolution.Height);
                this.Size = new Size(GameBase.InitialDesktopResolution.Width, GameBase.InitialDesktopResolution.Height - yOffset);
            }
            else
            {
                GameBase.Form.ClientSize = new Size(GameBase.WindowWidth, GameBase.WindowHeight + yOffset);
                this.Size = new Size(GameBase.WindowWidth, GameBase.WindowHeight);
            }

            if (Width <= 0 || Height <= 0)
                return;

            renderer?.Resize();
            // Frosted slider resources are discarded only after an effective resize, not when the
            // area is empty.
            GameBase.DisposeFrostedSlidersDX11Resources();
        }

        internal void BeginFrame()
        {
            if (Width <= 0 || Height <= 0)
                return;

            InitializeDX11();
            renderer?.BeginFrame();
        }

        internal void EndFrame()
        {
            renderer?.EndFrame();
        }

        private void DisposeRenderer()
        {
            // Each global slot is cleared only if it still points at this instance, so anything
            // registered later stays set.
            if (ReferenceEquals(GameBase.Dx11Control, this))
                GameBase.Dx11Control = null;

            if (ReferenceEquals(GameBase.Dx11Renderer, renderer))
                GameBase.Dx11Renderer = null;

            renderer?.Dispose();
            renderer = null;
        }

        protected override void Dispose(bool disposing)
        {
            // The renderer is released only on explicit disposal, not on the finalizer path.
            if (disposing)
                DisposeRenderer();

            base.Dispose(disposing);
        }
    }
}
