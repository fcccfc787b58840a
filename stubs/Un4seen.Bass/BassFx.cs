// Stand-in for the BASS_FX add-on of the Un4seen BASS audio library: tempo and reverse streams made from a
// decoding stream. They take the source's format and length; the tempo attribute scales how fast they advance.
namespace Un4seen.Bass.AddOn.Fx
{
    public static class BassFx
    {
        public static int BASS_FX_TempoCreate(int channel, BASSFlag flags) => Bass.CreateFrom(channel, flags, false);

        public static int BASS_FX_ReverseCreate(int channel, float dec_block, BASSFlag flags) => Bass.CreateFrom(channel, flags, true);
    }
}
