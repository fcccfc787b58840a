/*
 * The replay of a score as the results screen asks for it. A local score's frames are read back from the replay
 * kept with it (scores.db holds no frames); an online score's replay would come from the score server, which
 * keeps none here, so the request answers, on the next frame, with the frames the score holds.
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
        /// Loads the frames of a kept local score from its stored replay.
        /// </summary>
        internal void LoadReplay()
        {
            LoadLocalData();
            ReadReplayData();
        }
    }
}
