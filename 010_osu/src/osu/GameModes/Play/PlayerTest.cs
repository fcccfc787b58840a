/*
 * The player of a test play started from the editor, with the maximum score and combo of the beatmap that
 * the ruleset's perfect-run simulation finds.
 */
using Microsoft.Xna.Framework;

namespace osu.GameModes.Play
{
    internal class PlayerTest : Player
    {
        internal int testMaxScore;
        internal int testMaxCombo;

        internal PlayerTest(Game game)
            : base(game)
        {
        }
    }
}
