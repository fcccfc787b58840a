using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Calibration information for the <see cref="Accelerometer"/>
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct AccelCalibrationInfo
    {
        /// <summary>
        /// X center value (0G)
        /// </summary>
        [DataMember]
        public byte X0;

        /// <summary>
        /// Y center value (0G)
        /// </summary>
        [DataMember]
        public byte Y0;

        /// <summary>
        /// Z center value (0G)
        /// </summary>
        [DataMember]
        public byte Z0;

        /// <summary>
        /// X gravity value (+1G)
        /// </summary>
        [DataMember]
        public byte XG;

        /// <summary>
        /// Y gravity value (+1G)
        /// </summary>
        [DataMember]
        public byte YG;

        /// <summary>
        /// Z gravity value (+1G)
        /// </summary>
        [DataMember]
        public byte ZG;
    }
}
