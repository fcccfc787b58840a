/*
 * Pairs a System.Drawing font family with a font style as one value.
 */
namespace osu.Graphics.Renderers
{
    internal struct FontCollectionItem
    {
        internal System.Drawing.FontFamily Family;
        internal System.Drawing.FontStyle Style;
    }
}
