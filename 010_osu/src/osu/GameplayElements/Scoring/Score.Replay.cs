/*
 * The replay of a score as the results screen asks for it. Scores keep their replay frames in memory from the
 * play that made them (scores.db holds no frames); an online score's replay would come from the score server,
 * which this client has none of, so the request answers, on the next frame, with the frames the score holds.
 */
namespace osu.GameplayElements.Scoring
{
    internal delegate void GotReplayDataHandler(object sender);

    public partial class Score
    {
        internal event GotReplayDataHandler GotReplayData;

        internal void GetReplayData()
        {
            GameBase.Scheduler.Add(() => GotReplayData?.Invoke(this));
        }

        /// <summary>
        /// Loads the frames of a kept score; the frames live with the score in memory, so the list stays as it is.
        /// </summary>
        internal void LoadReplay()
        {
        }
    }
}
