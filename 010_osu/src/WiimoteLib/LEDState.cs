using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sampled state of the Wiimote's <see cref="LED"/>s.
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct LEDState
    {
        /// <summary>
        /// True if light one is on.
        /// </summary>
        [DataMember]
        public bool LED1;

        /// <summary>
        /// True if light two is on.
        /// </summary>
        [DataMember]
        public bool LED2;

        /// <summary>
        /// True if light three is on.
        /// </summary>
        [DataMember]
        public bool LED3;

        /// <summary>
        /// True if light four is on.
        /// </summary>
        [DataMember]
        public bool LED4;
    }
}
