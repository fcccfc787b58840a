/*
 * The editor's screen recorder state the frame dumps read: whether the dump being set up records the
 * screen (rather than a replay), in which format, and whether it takes the audio too.
 */
namespace osu.ReplayRendering
{
    internal static partial class ScreenRecordController
    {
        internal static bool InitializingScreenRecorder;
        internal static EditorRecorderFormat OutputFormat;
        internal static bool ShouldCaptureAudio;
    }
}
