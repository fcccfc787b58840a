/*
 * Mouse input driver. Poll copies the current mouse state, and the cursor, button and scroll
 * members read from that copy, so they reflect the last Poll.
 */
using System.Numerics;
using Microsoft.Xna.Framework.Input;

namespace GeckoEngine.Input.Drivers;

public class MouseDriver : InputDriver
{
    private float _lastScroll;
    
    public override InputType Type => InputType.Cursor | InputType.Click | InputType.Scroll;
    public override bool IsActive => true;

    public MouseState State { get; private set; } = default;
    
    public override void Poll()
    {
        State = Mouse.GetState();
    }
    
    public override Vector2 CursorPosition => new Vector2(State.X, State.Y);

    public override MouseButtonState ButtonState => new MouseButtonState
    {
        Left = State.LeftButton,
        Right = State.RightButton,
        Middle = State.MiddleButton
    };

    public override float ScrollDelta
    {
        get
        {
            // Each read returns the wheel change since the previous read and stores the new value,
            // so a second read with no wheel change gives 0. A rise from 240 to 360 yields 120 /
            // 120 = 1.
            float result = State.ScrollWheelValue - _lastScroll;
            _lastScroll = State.ScrollWheelValue;
            return result / 120f;
        }
    }
}
