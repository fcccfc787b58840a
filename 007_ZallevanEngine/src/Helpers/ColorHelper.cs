using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace Zallevan.Engine.Helpers
{
    public static class ColorHelper
    {
        public static System.Drawing.Color CConvert(Color c) => System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
    }
}
