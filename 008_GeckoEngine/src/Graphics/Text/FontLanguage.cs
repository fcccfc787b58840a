/*
 * Script groups kept internal to the engine.
 */
namespace GeckoEngine.Graphics.Text;

internal enum FontLanguage : byte
{
    English,
    Japanese,
    Korean,
    Cyrillic,
    CJK
}
