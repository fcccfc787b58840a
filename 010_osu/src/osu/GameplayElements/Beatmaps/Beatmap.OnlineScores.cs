/*
 * The online ranking of a beatmap as song select asks for it. There is no score server: a request
 * answers, on the next frame, with an empty list.
 */
using System.Collections.Generic;
using osu.GameplayElements.Scoring;

namespace osu.GameplayElements.Beatmaps
{
    internal delegate void GotOnlineScoresHandler(object sender);

    public partial class Beatmap
    {
        internal List<Score> OnlineScores = new List<Score>();

        internal event GotOnlineScoresHandler OnGotOnlineScores;

        private int onlineRequest;

        internal void GetOnlineScores()
        {
            int request = ++onlineRequest;
            OnlineScores.Clear();
            GameBase.Scheduler.Add(() =>
            {
                if (request == onlineRequest)
                    OnGotOnlineScores?.Invoke(this);
            });
        }

        /// <summary>
        /// Drops the answer to a request still under way.
        /// </summary>
        internal void CancelRequests()
        {
            onlineRequest++;
        }
    }
}
