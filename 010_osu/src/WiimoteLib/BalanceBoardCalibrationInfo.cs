using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Calibration data of a Wii Balance Board
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct BalanceBoardCalibrationInfo
    {
        /// <summary>
        /// Sensor data for 0kg
        /// </summary>
        [DataMember]
        public BalanceBoardSensors Kg0;

        /// <summary>
        /// Sensor data for 17kg
        /// </summary>
        [DataMember]
        public BalanceBoardSensors Kg17;

        /// <summary>
        /// Sensor data for 34kg
        /// </summary>
        [DataMember]
        public BalanceBoardSensors Kg34;
    }
}
