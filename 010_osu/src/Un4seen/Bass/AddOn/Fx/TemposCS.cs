using System.Runtime.InteropServices;

namespace Un4seen.Bass.AddOn.Fx
{
    /// <summary>
    /// Callback function for <see cref="BassFx.BPM_DecodeGet"/>
    /// </summary>
    /// <param name="handle">The dsp handle</param>
    /// <param name="bpm">The detected BPM</param>
    /// <param name="user">The user instance data given when calling <see cref="Bass.BASS_ChannelSetDSP"/></param>
    [ComVisible(false)]
    public delegate void BPMPROC(int handle, float bpm, System.IntPtr user);

    /// <summary>
    /// Callback function for BPM progress report
    /// </summary>
    /// <param name="channel">The handle to the source stream for the BPM detection</param>
    /// <param name="percent">The progress percentage</param>
    [ComVisible(false)]
    public delegate void BPMPROCESSPROC(int channel, float percent);
}
