/*
 * The font faces that text rendering methods accept.
 */
using System.Drawing;
using GeckoEngine.Graphics.Rendering;

namespace GeckoEngine.Graphics.Text;

public enum FontFace : byte
{
    Tahoma,
    ComicSans
}
