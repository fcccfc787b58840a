/*
 * Pairs a loaded font family with the style it was registered under.
 */
using System.Drawing;

namespace Zallevan.Engine.Graphics.Font;

public struct FontCollectionItem
{
    public FontFamily Family;
    public FontStyle Style;
}
