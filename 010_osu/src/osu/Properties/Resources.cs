/*
 * The client's WinForms art (Properties.Resources). None of it ships with the sources: each image is a
 * blank placeholder.
 */
using System.Drawing;

namespace osu.Properties
{
    internal static partial class Resources
    {
        /// <summary>
        /// The background of the window shown while new beatmaps are extracted.
        /// </summary>
        internal static Bitmap extracting => new Bitmap(1, 1);
    }
}
