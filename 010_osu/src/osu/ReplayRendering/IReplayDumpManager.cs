/*
 * What replay rendering asks of a renderer's frame dump: start at a frame rate, write the frame just
 * drawn (or the last one again), take the audio of the time passed, and finish the output.
 */
namespace osu.ReplayRendering
{
    internal interface IReplayDumpManager
    {
        void Initialize(int targetFramerate);
        void WriteFrame();
        void WriteDuplicateFrame();
        void UpdateAudio();
        void Stop();
    }
}
