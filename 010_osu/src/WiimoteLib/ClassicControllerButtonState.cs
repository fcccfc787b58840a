using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sampled state of the classic controller's buttons
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct ClassicControllerButtonState
    {
        /// <summary>
        /// True if A pressed.
        /// </summary>
        [DataMember]
        public bool A;

        /// <summary>
        /// True if B pressed.
        /// </summary>
        [DataMember]
        public bool B;

        /// <summary>
        /// True if + pressed.
        /// </summary>
        [DataMember]
        public bool Plus;

        /// <summary>
        /// True if Home pressed.
        /// </summary>
        [DataMember]
        public bool Home;

        /// <summary>
        /// True if - pressed.
        /// </summary>
        [DataMember]
        public bool Minus;

        /// <summary>
        /// True if d-pad up pressed.
        /// </summary>
        [DataMember]
        public bool Up;

        /// <summary>
        /// True if d-pad down pressed.
        /// </summary>
        [DataMember]
        public bool Down;

        /// <summary>
        /// True if d-pad left pressed.
        /// </summary>
        [DataMember]
        public bool Left;

        /// <summary>
        /// True if d-pad right pressed.
        /// </summary>
        [DataMember]
        public bool Right;

        /// <summary>
        /// True if X pressed.
        /// </summary>
        [DataMember]
        public bool X;

        /// <summary>
        /// True if Y pressed.
        /// </summary>
        [DataMember]
        public bool Y;

        /// <summary>
        /// True if ZL pressed.
        /// </summary>
        [DataMember]
        public bool ZL;

        /// <summary>
        /// True if ZR pressed.
        /// </summary>
        [DataMember]
        public bool ZR;

        /// <summary>
        /// True if TriggerL pressed.
        /// </summary>
        [DataMember]
        public bool TriggerL;

        /// <summary>
        /// True if TriggerR pressed.
        /// </summary>
        [DataMember]
        public bool TriggerR;
    }
}
