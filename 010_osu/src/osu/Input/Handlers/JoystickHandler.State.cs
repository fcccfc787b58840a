/*
 * What the joystick handler keeps between frames: the 78 joystick keys (buttons, axis directions, hat
 * directions) down now and last frame, and for each of OpenTK's 16 joystick slots whether a device is
 * there, its capabilities and its state when first seen (the axes' rest position) and last frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using OpenTK.Input;

namespace osu.Input.Handlers
{
    internal delegate void JoyStickHandler(object sender, List<Keys> keys);

    internal sealed partial class JoystickHandler
    {
        private static readonly List<Keys> KeyDown;
        private static readonly List<Keys> LastKeyDown;

        private readonly bool[] buttons;
        private readonly bool[] lastButtons;

        private readonly bool[] deviceIsConnected;
        private readonly JoystickCapabilities[] lastCapabilities;
        private readonly JoystickState[] firstState;
        private readonly JoystickState[] lastState;

        /// <summary>
        /// The slot whose device is read this frame, or -1 when none is connected.
        /// </summary>
        private int deviceIndex;

        /// <summary>
        /// The step an axis's rest position is rounded to.
        /// </summary>
        private readonly float deadZoneRound;

        /// <summary>
        /// How far an axis must leave its rest position before it counts at all.
        /// </summary>
        private readonly float deadZone;

        /// <summary>
        /// The fraction of the way from rest to either end at which an axis direction is down.
        /// </summary>
        private readonly float inputThresholdFraction;
    }
}
