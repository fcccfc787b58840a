using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sampled state of the nunchuk extension.
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct NunchukState
    {
        [DataMember]
        public NunchukCalibrationInfo CalibrationInfo;

        [DataMember]
        public AccelState AccelState;

        /// <summary>
        /// The raw value(s) delivered by the Nunchuk's joystick.
        /// </summary>
        [DataMember]
        public Point RawJoystick;

        /// <summary>
        /// The joystick vector after a median filter is applied.
        /// </summary>
        [DataMember]
        public PointF Joystick;

        /// <summary>
        /// True if Nunchuk C pressed.
        /// </summary>
        [DataMember]
        public bool C;

        /// <summary>
        /// True if Nunchuk Z pressed.
        /// </summary>
        [DataMember]
        public bool Z;
    }
}
