/*
 * What the player asks of a score beside its counts: the replay's button state of a frame, and submission,
 * which needs the score server: with none, a submitted score is kept as local scores are (by the results
 * screen) and nothing is sent.
 */
using Microsoft.Xna.Framework.Input;
using osu_common.Bancho.Objects;

namespace osu.GameplayElements.Scoring
{
    public partial class Score
    {
        /// <summary>
        /// The buttons of a replay frame as the replay stores them: left as Left1, right as Left2.
        /// </summary>
        internal static pButtonState pMouseCreate(ButtonState left, ButtonState right)
        {
            return (left == ButtonState.Pressed ? pButtonState.Left1 : pButtonState.None) |
                   (right == ButtonState.Pressed ? pButtonState.Left2 : pButtonState.None);
        }

        internal void SubmitScore()
        {
        }
    }
}
