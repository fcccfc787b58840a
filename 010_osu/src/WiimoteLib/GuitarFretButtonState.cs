using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sampled state of the guitar's <see cref="GuitarController.FretButtons"/>
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct GuitarFretButtonState
    {
        /// <summary>
        /// True if Green pressed.
        /// </summary>
        [DataMember]
        public bool Green;

        /// <summary>
        /// True if Red pressed.
        /// </summary>
        [DataMember]
        public bool Red;

        /// <summary>
        /// True if Yellow pressed.
        /// </summary>
        [DataMember]
        public bool Yellow;

        /// <summary>
        /// True if Blue pressed.
        /// </summary>
        [DataMember]
        public bool Blue;

        /// <summary>
        /// True if Orange pressed.
        /// </summary>
        [DataMember]
        public bool Orange;
    }
}
