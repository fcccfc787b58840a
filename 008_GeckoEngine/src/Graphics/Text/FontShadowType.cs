/*
 * How text is shadowed: not at all, normally, or bordered.
 */
namespace GeckoEngine.Graphics.Text;

public enum FontShadowType : byte
{
    None,
    Normal,
    Border
}
