/*
 * What the player asks of a score beside its counts: the replay's button state of a frame, and submission:
 * the score goes to the score server's web API at the web host (GameBase.API) under its map's online id, which
 * keeps it in the map's online ranking; a failure is told in a notification.
 */
using Microsoft.Xna.Framework.Input;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Notifications;
using osu_common.Bancho.Objects;
using Titanic.API.Models;
using Titanic.API.Requests;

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
            ScoreModelWithoutBeatmap score = new ScoreModelWithoutBeatmap
            {
                Mode = (int)playMode, Mods = (int)enabledMods, TotalScore = totalScore, MaxCombo = maxCombo,
                Count300 = count300, Count100 = count100, Count50 = count50, CountMiss = countMiss, CountGeki = countGeki, CountKatu = countKatu,
                Passed = pass, Perfect = perfect, SubmittedAt = date.ToUniversalTime()
            };
            new ScoreSubmissionRequest(BeatmapManager.GetBeatmapByChecksum(fileChecksum).BeatmapId, score).Perform(GameBase.API, null,
                e => GameBase.Scheduler.Add(() => NotificationManager.ShowMessage(@"Score submission failed: " + e.Message)));
        }
    }
}
