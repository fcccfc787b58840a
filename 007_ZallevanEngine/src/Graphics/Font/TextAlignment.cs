/*
 * Horizontal placement; LeftFixed is left-aligned but keeps a restricted width.
 */
namespace Zallevan.Engine.Graphics.Font;

public enum TextAlignment : byte
{
    Left = 0,
    LeftFixed = 3,
    Centre = 1,
    Right = 2
}
