using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// IR_MODE.
    /// </summary>
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum IRMode : byte
    {
        /// <summary>
        /// IR sensor disabled
        /// </summary>
        Off = 0x00,

        /// <summary>
        /// Basic (10 bytes)
        /// </summary>
        Basic = 0x01,

        /// <summary>
        /// Extended (12 bytes)
        /// </summary>
        Extended = 0x03,

        /// <summary>
        /// Full (16 bytes, 9 bytes of which are status info -- not very useful)
        /// </summary>
        Full = 0x05
    }

    /// <summary>
    /// Sampled state of the wiimote's <see cref="InfraredCollection"/>
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct IRState
    {
        /// <summary>
        /// The MODE of the infrared sensor.
        /// </summary>
        [DataMember]
        public IRMode Mode;

        /// <summary>
        /// Array of infared sensor objects.
        /// </summary>
        [DataMember]
        public IRSensor[] IRSensors;

        /// <summary>
        /// Origin of detected Ir sensors (raw)
        /// </summary>
        [DataMember]
        public Point RawMidpoint;

        /// <summary>
        /// Normalized origin of detected Ir sensors
        /// </summary>
        [DataMember]
        public PointF Midpoint;
    }
}
