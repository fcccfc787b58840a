/*
 * The editor's screen recorder: the state the frame dumps read (whether the dump being set up records the
 * screen rather than a replay, in which format, and whether it takes the audio too), and the recording
 * itself, which writes the drawn screen at a steady frame rate through the renderer's frame dump.
 */
using System.Diagnostics;
using osu.Configuration;

namespace osu.ReplayRendering
{
    internal static partial class ScreenRecordController
    {
        internal static bool InitializingScreenRecorder;
        internal static EditorRecorderFormat OutputFormat;
        internal static bool ShouldCaptureAudio;

        private static IReplayDumpManager dump;
        private static readonly Stopwatch clock = new Stopwatch();
        private static int framerate;
        private static long framesWritten;
        private static long audioMilliseconds;

        internal static bool IsRecording => dump != null;

        /// <summary>
        /// The time recorded so far, in minutes and seconds.
        /// </summary>
        internal static string ElapsedString => clock.Elapsed.ToString(@"mm\:ss");

        /// <summary>
        /// Starts recording the screen into a video of the given name (else the beatmap's) at the given frame
        /// rate, in the format of the settings; an MP4 takes the audio too.
        /// </summary>
        internal static void Start(string name, int targetFramerate)
        {
            if (IsRecording)
                return;
            OutputFormat = ConfigManager.sEditorRecorderFormat.Value;
            ShouldCaptureAudio = OutputFormat == EditorRecorderFormat.Mp4;
            ReplayRenderController.OutputNameOverride = name;
            InitializingScreenRecorder = true;
            try
            {
                IReplayDumpManager d = GameBase.DX11 ? new Dx11ReplayDumpManager() : GameBase.D3D ? (IReplayDumpManager)new XnaReplayDumpManager() : new OpenGlReplayDumpManager();
                d.Initialize(targetFramerate);
                dump = d;
            }
            finally
            {
                InitializingScreenRecorder = false;
                ReplayRenderController.OutputNameOverride = null;
            }
            framerate = targetFramerate;
            framesWritten = 0;
            audioMilliseconds = 0;
            clock.Reset();
            clock.Start();
        }

        /// <summary>
        /// After each drawn frame: writes the frames the time passed calls for (the first from the screen, the
        /// rest repeating it) and the audio of each millisecond passed.
        /// </summary>
        internal static void FrameReady()
        {
            if (dump == null)
                return;
            long elapsed = clock.ElapsedMilliseconds;
            long due = elapsed * framerate / 1000 + 1;
            if (framesWritten < due)
            {
                dump.WriteFrame();
                framesWritten++;
            }
            for (; framesWritten < due; framesWritten++)
                dump.WriteDuplicateFrame();
            for (; audioMilliseconds < elapsed; audioMilliseconds++)
                dump.UpdateAudio();
        }

        /// <summary>
        /// Ends the recording and finishes its video.
        /// </summary>
        internal static void Stop()
        {
            if (dump == null)
                return;
            clock.Stop();
            IReplayDumpManager d = dump;
            dump = null;
            d.Stop();
        }
    }
}
