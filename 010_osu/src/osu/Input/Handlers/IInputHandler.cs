/*
 * Input handling types: mouse button identifiers with None for no button, a hook that updates a
 * list of keyboard keys, and gamepad rumble.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace osu.Input.Handlers
{
    internal enum MouseButtons
    {
        Left,
        Right,
        Middle,
        XButton1,
        XButton2,
        None
    }

    public interface IInputModifiesKeyboard
    {
        public void Update(List<Keys> keys);
    }

    public interface IInputGamepad
    {
        void Rumble(int rumbleTime);
    }
}
