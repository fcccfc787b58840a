/*
 * A Wiimote as an input driver: its IR pointer moves the cursor and A/B are the buttons. Without a
 * Wiimote it does not initialise, and InputTab unticks its box.
 */
using System.Numerics;
using GeckoEngine.Input;
using WiimoteLib;
using XnaButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace osu.Input.Handlers
{
    internal class WiimoteHandler : InputDriver
    {
        private Wiimote wiimote;

        public override InputType Type => InputType.Cursor | InputType.Click;

        public override bool IsActive => wiimote != null;

        public override bool Initialize()
        {
            Wiimote w = new Wiimote();
            try
            {
                w.Connect();
            }
            catch (WiimoteNotFoundException)
            {
                w.Dispose();
                return false;
            }

            wiimote = w;
            return true;
        }

        public override Vector2 CursorPosition
        {
            get
            {
                PointF p = wiimote.WiimoteState.IRState.Midpoint;
                return new Vector2((1 - p.X) * GameBase.WindowWidth, p.Y * GameBase.WindowHeight);
            }
        }

        public override MouseButtonState ButtonState
        {
            get
            {
                WiimoteLib.ButtonState b = wiimote.WiimoteState.ButtonState;
                return new MouseButtonState { Left = b.A ? XnaButtonState.Pressed : XnaButtonState.Released, Right = b.B ? XnaButtonState.Pressed : XnaButtonState.Released };
            }
        }

        public override void Dispose()
        {
            wiimote?.Disconnect();
            wiimote?.Dispose();
            base.Dispose();
        }
    }
}
