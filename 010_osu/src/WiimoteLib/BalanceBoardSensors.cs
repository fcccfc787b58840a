using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sensor values of a Wii Balance Board (raw)
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct BalanceBoardSensors
    {
        /// <summary>
        /// Top right of Wii Balance Board
        /// </summary>
        [DataMember]
        public short TopRight;

        /// <summary>
        /// Top left of Wii Balance Board
        /// </summary>
        [DataMember]
        public short TopLeft;

        /// <summary>
        /// Bottom right of Wii Balance Board
        /// </summary>
        [DataMember]
        public short BottomRight;

        /// <summary>
        /// Bottom left of Wii Balance Board
        /// </summary>
        [DataMember]
        public short BottomLeft;
    }

    /// <summary>
    /// Sensor values in kg of a Wii Balance Board (calibrated, converted)
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct BalanceBoardSensorsF
    {
        /// <summary>
        /// Top right of Wii Balance Board
        /// </summary>
        [DataMember]
        public float TopRight;

        /// <summary>
        /// Top left of Wii Balance Board
        /// </summary>
        [DataMember]
        public float TopLeft;

        /// <summary>
        /// Bottom right of Wii Balance Board
        /// </summary>
        [DataMember]
        public float BottomRight;

        /// <summary>
        /// Bottom left of Wii Balance Board
        /// </summary>
        [DataMember]
        public float BottomLeft;
    }
}
