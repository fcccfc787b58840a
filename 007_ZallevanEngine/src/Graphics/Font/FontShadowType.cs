/*
 * Chooses how text is backed: nothing, an offset shadow, or an outline.
 */
namespace Zallevan.Engine.Graphics.Font;

public enum FontShadowType : byte
{
    None,
    Normal,
    Border
}
