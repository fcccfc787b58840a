/*
 * AiMod reports draw lines between the objects they are about through the game's line batch.
 */
using osu.Graphics.Primitives;

namespace osu
{
    public partial class GameBase
    {
        internal static LineManager LineManager => lineManager;
    }
}
