/*
 * Byte-sized renderer playback states: stopped, running or exiting.
 */
namespace osu.Graphics.Renderers
{
    internal enum PlaybackState : byte
    {
        Stopped,
        Running,
        Exiting
    }
}
