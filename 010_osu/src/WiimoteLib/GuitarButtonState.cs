using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sampled state of the guitar's <see cref="GuitarController.Buttons"/>
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct GuitarButtonState
    {
        /// <summary>
        /// True if StrumUp pressed.
        /// </summary>
        [DataMember]
        public bool StrumUp;

        /// <summary>
        /// True if StrumDown pressed.
        /// </summary>
        [DataMember]
        public bool StrumDown;

        /// <summary>
        /// True if - pressed.
        /// </summary>
        [DataMember]
        public bool Minus;

        /// <summary>
        /// True if + pressed.
        /// </summary>
        [DataMember]
        public bool Plus;
    }
}
