// Stand-in for the XNA framework: MouseState, cursor position, buttons and accumulated wheel value at one moment.
namespace Microsoft.Xna.Framework.Input
{
    public struct MouseState
    {
        internal MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton, ButtonState rightButton)
        {
            X = x;
            Y = y;
            ScrollWheelValue = scrollWheel;
            LeftButton = leftButton;
            MiddleButton = middleButton;
            RightButton = rightButton;
        }

        public int X { get; }
        public int Y { get; }
        public int ScrollWheelValue { get; }
        public ButtonState LeftButton { get; }
        public ButtonState MiddleButton { get; }
        public ButtonState RightButton { get; }
    }
}
