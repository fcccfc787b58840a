/*
 * The tournament screen's frame: the state follows the watched match (Idle while none is watched or
 * between beatmaps, Playing while it runs, Ranking from its end until its beatmap changes), then the
 * beatmap and the chat follow the state.
 */
using osu.GameModes.Online;

namespace osu.GameModes.Other.Tournament
{
    internal sealed partial class Tournament
    {
        /// <summary>
        /// The beatmap of the last play, so that Ranking ends when the match picks another.
        /// </summary>
        private string playedChecksum;

        public override void Update()
        {
            AccumulatedStateTime += GameBase.ElapsedMilliseconds;

            Lobby.Update();
            UpdateState();
            updateBeatmap();
            updateChatVisibility();

            base.Update();
        }

        internal void UpdateState()
        {
            ClientSideMatch match = Lobby.SpectatingMatch;

            if (match == null)
                State = TourneyState.Idle;
            else if (match.inProgress)
            {
                playedChecksum = match.beatmapChecksum;
                State = TourneyState.Playing;
            }
            else if (State == TourneyState.Playing)
                State = TourneyState.Ranking;
            else if (State == TourneyState.Ranking && match.beatmapChecksum != playedChecksum)
                State = TourneyState.Idle;
        }
    }
}
