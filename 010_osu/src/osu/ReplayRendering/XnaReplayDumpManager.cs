/*
 * Plain stand-in for the Direct3D 9 (XNA) frame dump: that renderer is not on this machine (GameBase.D3D is
 * never set), so a render asked of it fails at the start, as a dump whose device cannot be had does.
 */
using System;

namespace osu.ReplayRendering
{
    internal sealed class XnaReplayDumpManager : IReplayDumpManager
    {
        public void Initialize(int targetFramerate)
        {
            throw new NotSupportedException(@"The Direct3D 9 renderer is not available.");
        }

        public void WriteFrame()
        {
        }

        public void WriteDuplicateFrame()
        {
        }

        public void UpdateAudio()
        {
        }

        public void Stop()
        {
        }
    }
}
