using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Holds the current state of the Wii Drums
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct DrumsState
    {
        #region Discovered Variables using wiimote-wrapper code
        /// <summary>
        /// True if the red drum is pressed
        /// </summary>
        public bool Red;

        /// <summary>
        /// True if the green drum is pressed
        /// </summary>
        public bool Green;

        /// <summary>
        /// True if the blue drum is pressed
        /// </summary>
        public bool Blue;

        /// <summary>
        /// True if the orange drum is pressed
        /// </summary>
        public bool Orange;

        /// <summary>
        /// True if the yellow drum is pressed
        /// </summary>
        public bool Yellow;

        /// <summary>
        /// True if the kick dedal is pressed
        /// </summary>
        public bool Pedal;

        /// <summary>
        /// Red drum velocity
        /// </summary>
        public int RedVelocity;

        /// <summary>
        /// Green drum velocity
        /// </summary>
        public int GreenVelocity;

        /// <summary>
        /// Blue drum velocity
        /// </summary>
        public int BlueVelocity;

        /// <summary>
        /// Orange drum velocity
        /// </summary>
        public int OrangeVelocity;

        /// <summary>
        /// Yellow drum velocity
        /// </summary>
        public int YellowVelocity;

        /// <summary>
        /// Kick velocity
        /// </summary>
        public int PedalVelocity;

        /// <summary>
        /// True if + is pressed
        /// </summary>
        public bool Plus;

        /// <summary>
        /// True if - is pressed
        /// </summary>
        public bool Minus;

        /// <summary>
        /// Raw joystick values
        /// </summary>
        public Point RawJoystick;

        /// <summary>
        /// Joystick values
        /// </summary>
        public PointF Joystick;
        #endregion
    }
}
