namespace osu.Helpers
{
    internal static partial class OsuMathHelper
    {
        /// <summary>
        /// The game's colour as a GDI colour.
        /// </summary>
        internal static System.Drawing.Color CConvert(Microsoft.Xna.Framework.Graphics.Color colour) =>
            System.Drawing.Color.FromArgb(colour.A, colour.R, colour.G, colour.B);
    }
}
