using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Holds the current state of the Wii Taiko Drum
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct TaikoDrumState
    {
        #region Discovered Variables using wiimote-wrapper code

        /// <summary>
        /// Status of the inner left drum
        /// </summary>
        [DataMember]
        public bool InnerLeft;

        /// <summary>
        /// Status of the inner right drum
        /// </summary>
        [DataMember]
        public bool InnerRight;

        /// <summary>
        /// Status of the outer left drum
        /// </summary>
        [DataMember]
        public bool OuterLeft;

        /// <summary>
        /// Status of the outer right drum
        /// </summary>
        [DataMember]
        public bool OuterRight;
        #endregion
    }
}
