using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct NunchukCalibrationInfo
    {
        public AccelCalibrationInfo AccelCalibration;

        [DataMember]
        public byte MinX;

        [DataMember]
        public byte MidX;

        [DataMember]
        public byte MaxX;

        [DataMember]
        public byte MinY;

        [DataMember]
        public byte MidY;

        [DataMember]
        public byte MaxY;
    }
}
