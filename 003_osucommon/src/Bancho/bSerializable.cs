using osu_common.Helpers;

namespace osu_common.Bancho
{
    /// <summary>
    /// A bancho object that reads itself from and writes itself to a packet's payload.
    /// </summary>
    public interface bSerializable
    {
        void ReadFromStream(SerializationReader sr);
        void WriteToStream(SerializationWriter sw);
    }
}
