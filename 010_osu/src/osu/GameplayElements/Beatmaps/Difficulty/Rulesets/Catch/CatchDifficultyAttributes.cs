/*
 * A difficulty result for the catch mode that adds nothing beyond its base class.
 */
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch
{
    internal sealed class CatchDifficultyAttributes : DifficultyAttributes
    {
        public CatchDifficultyAttributes()
        {
        }
    }
}
