using System;

#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Sampled state of the wiimote's <see cref="WiimoteController.Buttons"/>
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct ButtonState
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
        /// True if 1 pressed.
        /// </summary>
        [DataMember]
        public bool One;

        /// <summary>
        /// True if 2 pressed.
        /// </summary>
        [DataMember]
        public bool Two;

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
    }
}
