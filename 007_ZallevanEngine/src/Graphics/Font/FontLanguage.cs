/*
 * Internal byte enum naming language or script groups for fonts.
 */
namespace Zallevan.Engine.Graphics.Font;

internal enum FontLanguage : byte
{
    English,
    Japanese,
    Korean,
    Cyrillic,
    CJK
}
