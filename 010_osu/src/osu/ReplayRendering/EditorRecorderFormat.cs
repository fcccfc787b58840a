/*
 * The video formats of the editor's screen recorder.
 */
namespace osu.ReplayRendering
{
    internal static partial class ScreenRecordController
    {
        public enum EditorRecorderFormat
        {
            Mp4,
            Avif
        }
    }
}
