/*
 * Pairs a System.Drawing font family with a font style.
 */
using System.Drawing;

namespace GeckoEngine.Graphics.Text;

public struct FontCollectionItem
{
    public FontFamily Family;
    public FontStyle Style;
}
