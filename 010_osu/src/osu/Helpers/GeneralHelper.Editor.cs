/*
 * A game colour as a System.Drawing colour, for text drawn through GDI+.
 */
namespace osu.Helpers
{
    internal static partial class GeneralHelper
    {
        internal static System.Drawing.Color CConvert(Microsoft.Xna.Framework.Graphics.Color colour)
        {
            return System.Drawing.Color.FromArgb(colour.A, colour.R, colour.G, colour.B);
        }
    }
}
