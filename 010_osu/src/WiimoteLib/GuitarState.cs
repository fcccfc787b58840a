using System;

#if WINDOWS
using System.Windows.Serialization;
#endif

namespace WiimoteLib
{
    /// <summary>
    /// Full guitar state
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct GuitarState
    {
        /// <summary>
        /// Type of guitar.
        /// </summary>
        [DataMember]
        public GuitarType GuitarType;

        /// <summary>
        /// Button state: StrumUp, StrumDown, Minus, Plus
        /// </summary>
        [DataMember]
        public GuitarButtonState ButtonState;

        /// <summary>
        /// Fret state: Green, Red, Yellow, Blue, Orange
        /// </summary>
        [DataMember]
        public GuitarFretButtonState FretButtonState;

        /// <summary>
        /// Guitar hero world tour touch bar
        /// </summary>
        [DataMember]
        public GuitarFretButtonState TouchbarState;

        /// <summary>
        /// Raw joystick state
        /// </summary>
        [DataMember]
        public Point RawJoystick;

        /// <summary>
        /// Joystick values
        /// </summary>
        [DataMember]
        public PointF Joystick;

        /// <summary>
        /// WhammyBar
        /// </summary>
        [DataMember]
        public byte RawWhammyBar;

        /// <summary>
        /// WhammyBar
        /// </summary>
        [DataMember]
        public float WhammyBar;
    }

    /// <summary>
    /// Type of guitar
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum GuitarType
    {
        /// <summary>
        /// Guitar hero 3 compatible
        /// </summary>
        GuitarHero3,

        /// <summary>
        /// Guitar hero with touch bar
        /// </summary>
        GuitarHeroWorldTour,
    }
}
