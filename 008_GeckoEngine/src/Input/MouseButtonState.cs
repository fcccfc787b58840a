/*
 * Button state of the left, right and middle mouse buttons.
 */
using Microsoft.Xna.Framework.Input;

namespace GeckoEngine.Input;

public struct MouseButtonState
{
    public ButtonState Left;
    public ButtonState Right;
    public ButtonState Middle;
}
