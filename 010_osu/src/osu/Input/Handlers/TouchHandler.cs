/*
 * Turns raw pointer events on the game window into a cursor position, a per-frame list of
 * in-between positions and left/right button states. Initialize subscribes PointerHandler and
 * Dispose removes it. PointerHandler maps each contact into viewport pixels, tracks which contact
 * IDs are down and which one drives the cursor, and alternates buttons on new presses. UpdateInput
 * must run once per frame to publish the positions buffered since the last call. IsActive reports
 * touch while a contact is down and for one further query after the last lifts.
 */
using System.Collections.Generic;
using Zallevan.Engine.Helpers.Native;
using osu.Helpers;
using TouchFlag = osu.Input.Handlers.RawPointerFlags;

namespace osu.Input.Handlers
{
    // The client's own osu.Native namespace would hide the class.
    using Native = Zallevan.Engine.Helpers.Native.Native;

    internal class TouchHandler : WndProcInputHandler, CursorInputHandler
    {
        /// <summary>
        /// Keyed by contact ID; each contact's first point in viewport pixels divided by
        /// WindowManager.Ratio, added and removed together with currentTouchButtons.
        /// </summary>
        internal Dictionary<int, Microsoft.Xna.Framework.Vector2> TouchDownPositions = new Dictionary<int, Microsoft.Xna.Framework.Vector2>();

        /// <summary>
        /// Contact IDs that are down, in press order, so the newest survivor can take over the
        /// cursor.
        /// </summary>
        private List<int> currentTouchButtons = new List<int>();
        /// <summary>
        /// Contact that moves the cursor; -1 means none, which IsActive treats as no touch.
        /// </summary>
        private int currentTouchID = -1;

        /// <summary>
        /// Double buffer: PointerHandler fills the NextFrame list and UpdateInput moves it here, so
        /// readers see a stable list for a whole frame.
        /// </summary>
        private List<Microsoft.Xna.Framework.Vector2> intermediatePositions = new ();
        private List<Microsoft.Xna.Framework.Vector2> intermediatePositionsNextFrame = new ();

        /// <summary>
        /// Whether the previous IsActive query saw a contact, giving one extra active result after
        /// the last lift.
        /// </summary>
        private bool isActive;
        private System.Drawing.Point position;

        /// <summary>
        /// Button the next press goes to; flipped after every press.
        /// </summary>
        private bool isLeft = true;
        private Microsoft.Xna.Framework.Input.ButtonState left;
        private Microsoft.Xna.Framework.Input.ButtonState right;

        internal override bool Initialize()
        {
            if (!base.Initialize())
                return false;

            try
            {
                ushort flagsAtom = Native.GlobalAddAtom("MicrosoftTabletPenServiceProperty");

                if (flagsAtom != 0)
                    Native.SetProp(windowHandle, "MicrosoftTabletPenServiceProperty", 1 | 1 << 3 | 1 << 4 | 1 << 16 | 1 << 19 | 1 << 20 | 1 << 24);

                Native.GlobalDeleteAtom(flagsAtom);

                Native.RegisterTouchWindow(windowHandle, 2);
            }
            catch
            {
                //Fall back onto Windows internal handling.
            }

            OnPointer += PointerHandler;

            return true;
        }

        internal override void Dispose()
        {
            OnPointer -= PointerHandler;
            base.Dispose();
        }


        internal override void UpdateInput(bool isActive)
        {
            intermediatePositions.Clear();
            intermediatePositions.AddRange(intermediatePositionsNextFrame);
            intermediatePositionsNextFrame.Clear();
        }

        private bool AlwaysLeft
        {
            get
            {
                return (osu.GameModes.Play.Player.Paused || InputManager.ReplayMode || GameBase.Mode != OsuModes.Play);
            }
        }

        private Microsoft.Xna.Framework.Input.ButtonState CurrentButton
        {
            set
            {
                // Outside play the press is forced left, so every tap there presses left. In play,
                // first finger presses left and flips to right, second presses right and flips
                // back.
                if (value == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                    isLeft |= AlwaysLeft;

                if (isLeft)
                    left = value;
                else
                    right = value;

                // Releases don't flip, so a release clears the button the next press would use.
                if (value == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                    isLeft = !isLeft;
            }
        }
        
        private void PointerHandler(RawPointerInput data)
        {
            System.Drawing.Point screenOffset = new System.Drawing.Point(data.PixelLocationRaw.X, data.PixelLocationRaw.Y);
            // Screen pixels to window client pixels, then minus the viewport corner, giving
            // viewport-relative pixels.
            NativeInput.ScreenToClient(GameBase.Instance.Window.Handle, ref screenOffset);
            Microsoft.Xna.Framework.Point corner = GameBase.ViewportOffset;

            screenOffset.X -= corner.X;
            screenOffset.Y -= corner.Y;

            Microsoft.Xna.Framework.Vector2 cursorPos = new Microsoft.Xna.Framework.Vector2(screenOffset.X, screenOffset.Y);
            if ((data.Flags & TouchFlag.DOWN) > 0 && !currentTouchButtons.Contains(data.ID))
            {
                // A third or later finger is tracked and can steer, but presses no button.
                if (currentTouchButtons.Count < 2) CurrentButton = Microsoft.Xna.Framework.Input.ButtonState.Pressed;

                currentTouchID = data.ID;
                currentTouchButtons.Add(data.ID);
                TouchDownPositions.Add(data.ID, cursorPos / GameBase.WindowManager.Ratio);
            }

            // Only the driving contact updates the cursor and the in-between list.
            if (currentTouchID == data.ID)
            {
                position = screenOffset;
                intermediatePositionsNextFrame.Add(cursorPos);
            }

            if ((data.Flags & TouchFlag.UP) > 0 ||
                (data.Flags & TouchFlag.CAPTURECHANGED) > 0)
            {
                if (currentTouchButtons.Contains(data.ID))
                {
                    // With more than two contacts down, lifting one leaves button states
                    // unchanged.
                    if (currentTouchButtons.Count <= 2)
                    {

                        if (currentTouchButtons.Count == 1)
                        {
                            // Last finger up: both buttons released and the next tap starts on
                            // left again.
                            left = Microsoft.Xna.Framework.Input.ButtonState.Released;
                            right = Microsoft.Xna.Framework.Input.ButtonState.Released;
                            isLeft = true;
                        }
                        else
                            CurrentButton = Microsoft.Xna.Framework.Input.ButtonState.Released;
                    }

                    currentTouchButtons.Remove(data.ID);
                    TouchDownPositions.Remove(data.ID);
                }

                // Cursor passes to the most recently pressed remaining contact, or -1 when none
                // remain.
                currentTouchID = (currentTouchButtons.Count == 0) ? -1 : (currentTouchButtons[currentTouchButtons.Count - 1]);
            }
        }

        public void SetPosition(Microsoft.Xna.Framework.Vector2 pos)
        {
        }

        public Microsoft.Xna.Framework.Vector2 Position { get { return new Microsoft.Xna.Framework.Vector2(position.X, position.Y); } }

        public Microsoft.Xna.Framework.Input.ButtonState? Left { get { return left; } }
        public Microsoft.Xna.Framework.Input.ButtonState? Right { get { return right; } }
        public Microsoft.Xna.Framework.Input.ButtonState? Middle { get {return null;} }
        public Microsoft.Xna.Framework.Input.ButtonState? Back { get {return null;} }
        public Microsoft.Xna.Framework.Input.ButtonState? Forward { get {return null;} }

        public List<Microsoft.Xna.Framework.Vector2> IntermediatePositions
        {
            get { return intermediatePositions; }
        }
        internal override bool IsActive {
            get {
                bool result = (currentTouchID != -1);
                if (result == false && isActive)
                {
                    result = true;
                    isActive = false;
                }
                else if (result)
                    isActive = true;

                // Touch is offered only while the game window is active and the mouse cursor is
                // not being shown.
                return (result && GameBase.IsActive && !MouseManager.showMouse);
            }
        }

        internal override int Priority => 2;
    }
}
