using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sampled state of the wiimote's <see cref="Accelerometer"/>
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct AccelState
    {
        /// <summary>
        /// The <see cref="Point3">raw values</see> of the accelerometer
        /// </summary>
        [DataMember]
        public Point3 RawValues;

        /// <summary>
        /// The adjusted and scaled acceleration in Gs (32G - 1 Bit max)
        /// </summary>
        [DataMember]
        public Point3F Values;
    }
}
