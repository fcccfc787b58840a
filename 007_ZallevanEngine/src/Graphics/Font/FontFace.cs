/*
 * Identifies the fonts text can be drawn with, as byte values.
 */
namespace Zallevan.Engine.Graphics.Font;

public enum FontFace : byte
{
    AllerLight,
    AllerRegular,
    TahomaRegular,
    FontAwesome,
    SkinTaiko,
    LinjaPona,
}
