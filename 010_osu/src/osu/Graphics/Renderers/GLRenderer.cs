/*
 * Hosts the game's OpenGL drawing surface in a Windows Forms control. The constructor sets up the
 * context at once: it takes the control's device context and picks and sets a 32-bit RGBA pixel
 * format, double-buffered only when frame sync is on. It then creates and activates a rendering
 * context and sets up 2D drawing state. A resize also resizes the parent form and resets a
 * pixel-for-pixel orthographic projection. Painting flushes and swaps buffers, and disposing
 * deletes the rendering context.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using osu.Configuration;
using osu.Graphics.OpenGl;
using WGL = osu.Graphics.OpenGl.WGL;

namespace osu.Graphics.Renderers
{
    public class GlRenderer : UserControl
    {
        /// <summary>
        /// Win32 pixel format descriptor flag and type values, combined below to build dwFlags,
        /// iPixelType and iLayerType.
        /// </summary>
        private const uint PFD_DOUBLEBUFFER = 1;
        private const uint PFD_DRAW_TO_WINDOW = 4;
        private const uint PFD_SUPPORT_OPENGL = 32;
        private const int PFD_TYPE_RGBA = 0;
        private const int PFD_MAIN_PLANE = 0;

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(uint hWnd, uint hDC);

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private readonly System.ComponentModel.Container components;
        /// <summary>
        /// Device context, window handle and rendering context are held as 32-bit values, with zero
        /// meaning not yet created. The paint and resize handlers do nothing until both DC and RC
        /// are non-zero.
        /// </summary>
        internal uint m_uint_DC;
        private uint m_uint_HWND;
        internal uint m_uint_RC;

        public uint HWND
        {
            get { return m_uint_HWND; }
        }

        public uint DC
        {
            get { return m_uint_DC; }
        }

        public uint RC
        {
            get { return m_uint_RC; }
        }

        public GlRenderer()
        {
            InitializeComponent();
            components = new System.ComponentModel.Container();
            // Hooked only after InitializeComponent, so the first resize during setup is the
            // direct call inside InitializeGL rather than this event.
            SizeChanged += ResizeGL;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_uint_RC != 0)
                {
                    WGL.wglDeleteContext(m_uint_RC);
                    m_uint_RC = 0;
                }

                if (m_uint_DC != 0)
                {
                    ReleaseDC(m_uint_HWND, m_uint_DC);
                    m_uint_DC = 0;
                }


                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Skipping the background erase keeps Windows Forms from painting over the GL frame
        /// between swaps.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            return;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_uint_DC != 0 && m_uint_RC != 0)
            {
                Gl.glFlush();
                WGL.wglSwapBuffers(m_uint_DC);
            }
        }

        internal virtual void InitializeGL()
        {
            m_uint_HWND = (uint) Handle.ToInt32();
            m_uint_DC = WGL.GetDC(m_uint_HWND);
            WGL.wglSwapBuffers(m_uint_DC);

            WGL.PIXELFORMATDESCRIPTOR PFD_temp;
            PFD_temp = new WGL.PIXELFORMATDESCRIPTOR();
            WGL.ZeroPixelDescriptor(ref PFD_temp);
            PFD_temp.nVersion = 1;
            // Double buffering is requested only when sFrameSync is set. Without it, the pixel
            // format is single-buffered.
            PFD_temp.dwFlags = PFD_DRAW_TO_WINDOW |
                               PFD_SUPPORT_OPENGL | (ConfigManager.sFrameSync ? PFD_DOUBLEBUFFER : 0);
            PFD_temp.iPixelType = (byte) PFD_TYPE_RGBA;
            PFD_temp.cColorBits = 32;
            PFD_temp.cAlphaBits = 8;
            PFD_temp.cDepthBits = 32;
            PFD_temp.iLayerType = (byte) PFD_MAIN_PLANE;

            int iPixelFormat = 0;

            iPixelFormat = WGL.ChoosePixelFormat(m_uint_DC, ref PFD_temp);
            // Each failing step shows a message and returns early. This can leave RC zero, or set
            // but not current, and later paint and resize calls only check for non-zero handles.
            if (iPixelFormat == 0)
            {
                MessageBox.Show("Unable to retrieve pixel format");
                return;
            }

            if (WGL.SetPixelFormat(m_uint_DC, iPixelFormat, ref PFD_temp) == 0)
            {
                MessageBox.Show("Unable to set pixel format");
                return;
            }

            // RC = Rendering Context
            m_uint_RC = WGL.wglCreateContext(m_uint_DC);
            if (m_uint_RC == 0)
            {
                MessageBox.Show("Unable to get rendering context");
                return;
            }
            if (WGL.wglMakeCurrent(m_uint_DC, m_uint_RC) == 0)
            {
                MessageBox.Show("Unable to make rendering context current");
                return;
            }

            // Sizes the control and projection now that DC and RC exist. It is called directly
            // because the handler ignores its arguments.
            ResizeGL(null, null);

            Gl.glHint(Gl.GL_PERSPECTIVE_CORRECTION_HINT, Gl.GL_NICEST);

            // Saves depth and lighting state on the attribute stack, then turns both off and
            // enables blending for 2D drawing.
            Gl.glPushAttrib(Gl.GL_DEPTH_BUFFER_BIT | Gl.GL_LIGHTING_BIT);
            Gl.glDisable(Gl.GL_DEPTH_TEST);
            Gl.glDisable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_BLEND);
        }

        internal void ResizeGL(object sender, EventArgs e)
        {
            if ((this.m_uint_DC != 0) && (this.m_uint_RC != 0))
            {
                if ((Width != 0) && (Height != 0))
                {
                    // When the menu is visible, the control sits below the editor control and the
                    // form grows by its height. For example, an 800x600 game with a 20 pixel
                    // editor control gives an 800x620 client area with the surface at y 20.
                    Location = new Point(0, GameBase.MenuVisible ? GameBase.EditorControl.Height : 0);
                    GameBase.Form.ClientSize = new Size(GameBase.WindowWidth,
                                                        GameBase.WindowHeight +
                                                        (GameBase.MenuVisible ? GameBase.EditorControl.Height : 0));
                    Size = new Size(GameBase.WindowWidth, GameBase.WindowHeight);
                    WGL.wglMakeCurrent(m_uint_DC, m_uint_RC);
                    ResetViewport();
                }
            }
        }

        /// <summary>
        /// Maps GL coordinates one to one onto window pixels with the origin at the top left.
        /// glOrtho gets WindowHeight as bottom and 0 as top, so y grows downward.
        /// </summary>
        internal static void ResetViewport()
        {
            Gl.glViewport(0, 0, GameBase.WindowWidth, GameBase.WindowHeight);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            Gl.glOrtho(0.0, GameBase.WindowWidth, GameBase.WindowHeight, 0.0, -1.0,
                       1.0);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity();
        }

        private void InitializeComponent()
        {
            this.Name = "BaseGLControl";
            // set to our defaults
            InitializeGL();
        }

        /// <summary>
        /// Shows a message if OpenGL reports an error.
        /// </summary>
        /// <param name="point">Marker shown with the error to tell where it was checked.</param>
        public static void CheckError(int point)
        {
            // glGetError returns one stored error flag per call, and zero when none is set.
            uint result = Gl.glGetError();
            if (result != 0)
            {
                MessageBox.Show("Error #" + result + " at " + point);
            }
        }
    }
}
