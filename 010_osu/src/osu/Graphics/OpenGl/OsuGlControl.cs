/*
 * A WinForms form that is also an OpenGL surface: once its handle exists it creates an OpenTK
 * context of the requested version on it (through the platform's window info: Windows, or
 * Mono's X11 display when WinForms runs on X11), makes it current and loads the GL entry points.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;
using osu.Framework.GLControl;

namespace osu.Graphics.OpenGl
{
    public class OsuGlControl : Form, IGLControl
    {
        private readonly GraphicsMode mode;
        private readonly int major;
        private readonly int minor;
        private readonly GraphicsContextFlags flags;
        private IWindowInfo windowInfo;
        private IntPtr surfaceDisplay;

        public IGraphicsContext Context { get; private set; }

        public OsuGlControl(GraphicsMode mode, int major, int minor, GraphicsContextFlags flags)
        {
            this.mode = mode;
            this.major = major;
            this.minor = minor;
            this.flags = flags;

            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = false;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (Context == null)
                Context = CreateContext(major, minor, flags);
        }

        public IGraphicsContext CreateContext(int major, int minor, GraphicsContextFlags flags)
        {
            windowInfo = createWindowInfo();

            GraphicsContext context = new GraphicsContext(mode, windowInfo, major, minor, flags);
            context.MakeCurrent(windowInfo);
            context.LoadAll();
            return context;
        }

        private IWindowInfo createWindowInfo()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return Utilities.CreateWindowsWindowInfo(Handle);

            // Mono's WinForms keeps the X display, root window and screen in its X11 driver.
            Type xplat = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
            BindingFlags binding = BindingFlags.Static | BindingFlags.NonPublic;
            IntPtr display = (IntPtr)xplat.GetField("DisplayHandle", binding).GetValue(null);
            IntPtr root = (IntPtr)xplat.GetField("RootWindow", binding).GetValue(null);
            int screen = (int)xplat.GetField("ScreenNo", binding).GetValue(null);
            surfaceDisplay = XOpenDisplay(IntPtr.Zero);

            return Utilities.CreateX11WindowInfo(display, screen, Handle, root, IntPtr.Zero);
        }

        /// <summary>
        /// The height of the GL surface. Without a window manager, Mono's X11 WinForms makes a bordered
        /// form's client window (the surface) as large as the whole form, of which only ClientSize at the
        /// top left shows. Measured through a connection of its own, as Mono reads events from its one.
        /// </summary>
        internal int SurfaceHeight => surfaceDisplay != IntPtr.Zero && XGetGeometry(surfaceDisplay, Handle, out _, out _, out _, out _, out uint height, out _, out _) != 0
            ? (int)height
            : ClientSize.Height;

        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11")]
        private static extern int XGetGeometry(IntPtr display, IntPtr drawable, out IntPtr root, out int x, out int y, out uint width, out uint height, out uint border, out uint depth);

        public void MakeCurrent()
        {
            Context?.MakeCurrent(windowInfo);
        }

        /// <summary>
        /// Makes the context current unless it is already (or always, when forced).
        /// </summary>
        public void MakeCurrent(bool force)
        {
            if (force || Context?.IsCurrent == false)
                MakeCurrent();
        }

        public void SwapBuffers()
        {
            Context?.SwapBuffers();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Context != null)
            {
                Context.Dispose();
                Context = null;
            }

            base.Dispose(disposing);
        }
    }
}
