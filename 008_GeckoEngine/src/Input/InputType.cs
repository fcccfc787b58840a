/*
 * Bit flags for input kinds; All combines the four kinds, giving 15.
 */
namespace GeckoEngine.Input;

[Flags]
public enum InputType : byte
{
    None = 0,
    Cursor = 1 << 0,
    Click = 1 << 1,
    Scroll = 1 << 2,
    Keyboard = 1 << 3,
    All = Cursor | Click | Scroll | Keyboard,
}
