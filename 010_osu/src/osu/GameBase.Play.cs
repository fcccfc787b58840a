/*
 * What the play and results screens draw with beside sprites.
 */
using osu.Graphics.Primitives;

namespace osu
{
    public partial class GameBase
    {
        internal static readonly LineManager lineManager = new LineManager();
    }
}
