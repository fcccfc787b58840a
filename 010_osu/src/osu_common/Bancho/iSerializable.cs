/*
 * Contract for types that write themselves to a SerializationWriter; hidden from COM.
 */
using osu_common.Helpers;

namespace osu_common.Bancho
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface iSerializable
    {
        void WriteToStreamIrc(SerializationWriter sw);
    }
}
