using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sampled state of the sensors of a Wii Balance Board
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct BalanceBoardState
    {
        /// <summary>
        /// Calibration data
        /// </summary>
        [DataMember]
        public BalanceBoardCalibrationInfo CalibrationInfo;

        /// <summary>
        /// Raw sensor data
        /// </summary>
        [DataMember]
        public BalanceBoardSensors SensorValuesRaw;

        /// <summary>
        /// Sensor data in kg
        /// </summary>
        [DataMember]
        public BalanceBoardSensorsF SensorValuesKg;

        /// <summary>
        /// Sensor data in lb
        /// </summary>
        [DataMember]
        public BalanceBoardSensorsF SensorValuesLb;

        /// <summary>
        /// Weight on sensor
        /// </summary>
        [DataMember]
        public float WeightKg;

        /// <summary>
        /// Weight on sensor (alternativ metric)
        /// </summary>
        [DataMember]
        public float WeightLb;

        /// <summary>
        /// Center of gravity on sensor
        /// </summary>
        [DataMember]
        public PointF CenterOfGravity;
    }
}
