// Stand-in for XNA's display mode: the desktop's, as the window system reports the primary screen.
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public class DisplayMode
    {
        public int Width { get; }
        public int Height { get; }

        public DisplayMode(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public partial class GraphicsDevice
    {
        public DisplayMode DisplayMode => new DisplayMode(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
    }
}
