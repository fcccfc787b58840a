#if WINDOWS
using System.Windows.Serialization;
#endif
namespace WiimoteLib
{
    /// <summary>
    /// Specifies a registered extension controller.
    /// </summary>
    /// <remarks>
    /// More information can be found <see href="http://www.wiibrew.org/wiki/Wiimote/Extension_Controllers#The_New_.22Unified.22_Method">here</see>.
    /// </remarks>
    [DataContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ExtensionType : long
    {
        /// <summary>
        /// No extension present.
        /// </summary>
        None = (0x000000000000),

        /// <summary>
        /// Nunchuk extension present.
        /// </summary>
        Nunchuk = (0x0000A4200000),

        /// <summary>
        /// Classic Controller extension present.
        /// </summary>
        ClassicController = (0x0000A4200101),

        /// <summary>
        /// Guitar controller present
        /// </summary>
        Guitar = 0x0000A4200103,

        /// <summary>
        /// Drum controller present
        /// </summary>
        Drums = 0x0100A4200103,

        /// <summary>
        /// Wii Balance Board present
        /// </summary>
        BalanceBoard = 0x0000A4200402,

        /// <summary>
        /// Taiko Drum controller present
        /// </summary>
        TaikoDrum = 0x0000A4200111,

        /// <summary>
        /// Partially inserted extension controller present.
        /// </summary>
        ParitallyInserted = 0xFFFFFFFFFFFF
    }
}
