/*
 * GameBase members for the status line at the top of the window, where background jobs show their progress.
 */
using osu.Overlays.Drawable;

namespace osu
{
    public partial class GameBase
    {
        internal static StatusOverlay Status;
    }
}
