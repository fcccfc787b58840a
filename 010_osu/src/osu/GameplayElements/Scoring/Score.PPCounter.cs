/*
 * The combo a play stands at, as the realtime pp counter asks the score for it.
 */
using osu.GameModes.Play;

namespace osu.GameplayElements.Scoring
{
    public partial class Score
    {
        internal int currentCombo => Player.hitCombo;
    }
}
