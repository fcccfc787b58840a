/*
 * The client's WinForms images (Properties.Resources). The art does not ship with the sources, so
 * each image is a blank placeholder of the size its callers cut it at.
 */
using System.Drawing;

namespace osu.Properties
{
    internal static class Resources
    {
        internal static Bitmap glassbutton => new Bitmap(32, 32);
        internal static Bitmap glasscorner => new Bitmap(8, 8);

        /// <summary>
        /// The background of the window shown while new beatmaps are extracted.
        /// </summary>
        internal static Bitmap extracting => new Bitmap(400, 64);
    }
}
