using osu.GameModes.Play;

namespace osu.GameplayElements.Scoring
{
    public partial class Score
    {
        /// <summary>
        /// The combo the running play has reached so far.
        /// </summary>
        internal int CurrentCombo => Player.hitCombo;
    }
}
