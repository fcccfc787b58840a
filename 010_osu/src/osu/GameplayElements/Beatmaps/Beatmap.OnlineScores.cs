/*
 * The online ranking of a beatmap as song select asks for it, from the score server's web API at the web host
 * (GameBase.API): the map is looked up by its checksum, which gives its online id and status (a map the server
 * does not know is not submitted), then its scores are read, best first. The answer comes on the game's thread;
 * without the server the list stays empty.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using osu.GameplayElements.Scoring;
using osu_common;
using Titanic.API.Constants;
using Titanic.API.Models;
using Titanic.API.Requests;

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
            new Thread(() =>
            {
                SubmissionStatus status = submissionStatus;
                int id = BeatmapId;
                List<Score> scores = new List<Score>();
                try
                {
                    BeatmapModel map = new BeatmapLookupRequest(BeatmapChecksum).BlockingPerform(GameBase.API);
                    id = map.Id;
                    status = map.Status == OnlineBeatmapStatus.Ranked ? SubmissionStatus.Ranked
                        : map.Status == OnlineBeatmapStatus.Approved || map.Status == OnlineBeatmapStatus.Qualified ? SubmissionStatus.Approved
                        : map.Status == OnlineBeatmapStatus.Loved ? SubmissionStatus.Loved : SubmissionStatus.Pending;
                    foreach (ScoreModelWithoutBeatmap m in new BeatmapScoresRequest(id).BlockingPerform(GameBase.API).Scores)
                        scores.Add(new Score(BeatmapChecksum, m.User?.Name, (int)m.TotalScore, m.MaxCombo)
                        {
                            count300 = m.Count300, count100 = m.Count100, count50 = m.Count50, countMiss = m.CountMiss,
                            countGeki = m.CountGeki, countKatu = m.CountKatu, enabledMods = (Mods)m.Mods, playMode = (PlayModes)m.Mode,
                            pass = m.Passed, perfect = m.Perfect, date = m.SubmittedAt.ToLocalTime(), isOnline = true, onlineId = (int)m.Id
                        });
                    scores.Sort((a, b) => b.totalScore.CompareTo(a.totalScore));
                }
                catch (WebException e)
                {
                    if ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                        status = SubmissionStatus.NotSubmitted;
                }
                GameBase.Scheduler.Add(() =>
                {
                    if (request != onlineRequest)
                        return;
                    submissionStatus = status;
                    BeatmapId = id;
                    OnlineScores.AddRange(scores);
                    OnGotOnlineScores?.Invoke(this);
                });
            }) { IsBackground = true }.Start();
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
