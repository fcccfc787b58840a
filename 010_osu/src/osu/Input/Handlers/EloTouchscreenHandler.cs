/*
 * Reads an Elo touchscreen and presents touches as cursor position and left or right button
 * presses. Initialize probes the driver, then either loads a stored calibration (four numbers
 * joined by colons) or starts a new one, and then launches a polling thread. That thread maps raw
 * touch coordinates to screen pixels and marks a touch as starting when pressure rises and ending
 * when it falls well below its peak. It writes pendingX, pendingY, pendingTouch and state, which
 * the main thread reads through Position, IsActive and UpdateInput. Until calibration finishes,
 * the thread passes every sample to HandleCalibration instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using osu.Configuration;
using System.Threading;
using osu.Graphics.Notifications;
using osu.GameModes.Play;
using osu.Localisation;

namespace osu.Input.Handlers
{
    /// <summary>
    /// Handles input events from a Touchscreen
    /// </summary>
    sealed partial class EloTouchscreenHandler : InputHandler, CursorInputHandler
    {        
        public EloTouchscreenHandler() : base() { }

        internal override bool Initialize()
        {
            // Throws where the Elo driver is not installed; InputManager then leaves the handler out.
            EloGetScreenInfo(new uint[32], out _);

            // An empty stored value means no calibration exists yet.
            if ((string)ConfigManager.sTouchCalibration == string.Empty)
                ResetCalibration();
            else
            {
                // Stored order is ratio X, ratio Y, offset X, offset Y, matching what
                // HandleCalibration writes.
                string[] vals = ConfigManager.sTouchCalibration.Split(':');

                rawRatio  = new Vector2(float.Parse(vals[0], GameBase.nfi), float.Parse(vals[1], GameBase.nfi));
                rawOffset = new Vector2(float.Parse(vals[2], GameBase.nfi), float.Parse(vals[3], GameBase.nfi));

                Calibrated = true;
            }
            
            Thread loopThread = new Thread(checkThread);
            // A background thread does not keep the process alive after the main threads exit,
            // which matters because the loop never ends.
            loopThread.IsBackground = true;
            loopThread.Start();

            return true;
        }

        internal override void Dispose()
        { }

        internal override void OnResolutionChange()
        {
            // The stored mapping is in native pixels, so a new resolution makes it stale and
            // calibration starts over.
            ResetCalibration();
            base.OnResolutionChange();
        }


        #region CursorInputHandler Implementation
        /// <summary>
        /// Does nothing; the position only ever comes from the device.
        /// </summary>
        public void SetPosition(Vector2 pos) { }

        public Vector2 Position
        {
            get { return new Vector2(pendingX, pendingY); }
        }

        public ButtonState? Left
        {
            get { return leftState; }
        }

        public ButtonState? Right
        {
            get { return rightState; }
        }

        public ButtonState? Middle
        {
            get { return null; }
        }

        public ButtonState? Back
        {
            get { return null; }
        }

        public ButtonState? Forward
        {
            get { return null; }
        }

        public List<Vector2> IntermediatePositions
        {
            get { return new List<Vector2>(); }
        }
        #endregion

        internal override bool IsActive
        {
            get
            {
                // Active needs the option enabled, a finished calibration, and either a touch
                // waiting to be handled or contact still held.
                bool active = (bool)ConfigManager.sEloTouchscreen
                    && Calibrated
                    && (pendingTouch || state == ButtonState.Pressed);

                // Slight delay of last touch
                if (!active && isActive)
                {
                    // Reports true once more after the touch ends so the release is processed, and
                    // clearing isActive makes the next call return false.
                    active = true;
                    isActive = false;
                }
                else if (active)
                    isActive = true;

                return active && GameBase.IsActive && !MouseManager.showMouse;
            }
        }
        
        internal override int Priority
        {
            get { return 2; }
        }
        
        internal override void UpdateInput(bool isActive)
        {
            // Both buttons are released each frame, so a press lasts a single frame unless contact
            // is still held.
            leftState  = ButtonState.Released;
            rightState = ButtonState.Released;
            
            if (pendingTouch)
            {
                // Outside play, while paused or in replay mode, every touch is a left press;
                // during live play, each new touch flips between left and right.
                left = (Player.Paused || InputManager.ReplayMode || GameBase.Mode != OsuModes.Play) || !left;

                if (left)
                    leftState = ButtonState.Pressed;
                else
                    rightState = ButtonState.Pressed;

                pendingTouch = false;
            }
            else
            {
                // While contact is held, the button chosen when the touch began stays pressed.
                if (left && state == ButtonState.Pressed)
                    leftState = state;
                else if (!left && state == ButtonState.Pressed)
                    rightState = state;
            }
        }

        private unsafe void checkThread()
        {
            // Get the raw axis bounds
            uint[] screenInfo = new uint[32];
            int pscreen;
            EloGetScreenInfo(screenInfo, out pscreen);

            TouchPoint tp = new TouchPoint();
            // The first entry of the screen info is passed to the driver as the starting time
            // value.
            uint pTime = screenInfo[0];

            bool isTouch = false;

            int lastZ   = 0;
            int largeZ  = 0;

            while (true)
            {
                EloGetTouch(&tp, false, (GetPointsCode)4, ref pTime);

                // Until calibration finishes, samples are used only to find calibration points and
                // no touches are reported.
                if (!Calibrated)
                {
                    HandleCalibration(tp);
                    continue;
                }

                // Inverts the calibration mapping raw = offset + screen × ratio to get screen
                // pixels.
                pendingX = (int)((tp.X - rawOffset.X) / rawRatio.X);
                pendingY = (int)((tp.Y - rawOffset.Y) / rawRatio.Y);

                if (isTouch == false)
                {
                    // A touch starts when pressure rises above the previous sample.
                    if (tp.Z > lastZ)
                    {
                        isTouch = true;
                        pendingTouch = true;
                    }
                }
                else
                {
                    // A touch ends when pressure falls to max(12, peak − 20) during play or
                    // max(12, peak − 100) otherwise: a peak of 150 ends at 130 while playing and
                    // at 50 otherwise.
                    if (tp.Z <= Math.Max(12, largeZ - (Player.Playing ? 20 : 100)))
                    {
                        isTouch = false;
                        largeZ = 0;
                    }
                }

                if (isTouch && tp.Z > largeZ)
                    largeZ = tp.Z;

                // Contact status maps to 1, which is Pressed; anything else maps to 0, which is
                // Released.
                state = (ButtonState)(tp.Status == GetPointsStatus.Contact ? 1 : 0);
                lastZ = tp.Z;
            }
        }

        internal void ResetCalibration()
        {
            // Shows the calibration prompt for 20000 ms.
            NotificationManager.ShowMessageMassive(LocalisationManager.GetString(OsuString.Osu_Input_TouchCalibration), 20000);

            Calibrated = false;
            // Zero marks a calibration point as not yet captured, which HandleCalibration checks
            // for.
            ratioBase1 = Point.Zero;
            ratioBase2 = Point.Zero;
            ConfigManager.sTouchCalibration.Value = string.Empty;
        }

        private void HandleCalibration(TouchPoint tp)
        {
            // Throttles calibration sampling to about one sample every 50 ms.
            System.Threading.Thread.Sleep(50);
            Point snative = MouseManager.GetNativePosition();

            // The first point on each axis is taken while the native cursor is below 200; after
            // that, the second point is retaken on every sample with the cursor beyond 600.
            if (ratioBase1.X == 0)
            {
                if (snative.X < 200)
                {
                    ratioBase1.X = tp.X;
                    ratioBase1S.X = snative.X;
                }
            }
            else
            {
                if (snative.X > 600)
                {
                    ratioBase2.X = tp.X;
                    ratioBase2S.X = snative.X;
                }
            }

            if (ratioBase1.Y == 0)
            {
                if (snative.Y < 200)
                {
                    ratioBase1.Y = tp.Y;
                    ratioBase1S.Y = snative.Y;
                }
            }
            else
            {
                if (snative.Y > 600)
                {
                    ratioBase2.Y = tp.Y;
                    ratioBase2S.Y = snative.Y;
                }
            }

            // Calibration ends once both axes have a second point; a raw coordinate of exactly 0
            // counts as not captured.
            if (ratioBase2.X > 0 && ratioBase2.Y > 0)
            {
                Calibrated = true;

                // Raw 1000 at screen 100 and raw 9000 at screen 900 give a ratio of 10 raw units
                // per pixel, and an offset of 1000 − 100 × 10 = 0.
                rawRatio.X = (float)(ratioBase2.X - ratioBase1.X) / (ratioBase2S.X - ratioBase1S.X);
                rawRatio.Y = (float)(ratioBase2.Y - ratioBase1.Y) / (ratioBase2S.Y - ratioBase1S.Y);

                rawOffset.X = ratioBase1.X - ratioBase1S.X * rawRatio.X;
                rawOffset.Y = ratioBase1.Y - ratioBase1S.Y * rawRatio.Y;

                ConfigManager.sTouchCalibration.Value = rawRatio.X.ToString(GameBase.nfi) + ":"
                    + rawRatio.Y.ToString(GameBase.nfi) + ":"
                    + rawOffset.X.ToString(GameBase.nfi) + ":"
                    + rawOffset.Y.ToString(GameBase.nfi);

                NotificationManager.ShowMessageMassive(LocalisationManager.GetString(OsuString.Osu_Input_TouchCalibrationDone), 2000);
            }
        }
    }
}
