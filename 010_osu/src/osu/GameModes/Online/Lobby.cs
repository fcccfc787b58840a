using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Online;
using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;

namespace osu.GameModes.Online
{
    /// <summary>
    /// The multiplayer lobby: the matches the server lists, and creating, joining and leaving one.
    /// The screen lists the open matches (a click joins one) and creates a match on the current beatmap.
    /// </summary>
    internal partial class Lobby : DrawableGameComponent
    {
        internal static LobbyStatus Status = LobbyStatus.Off;
        internal static readonly List<ClientSideMatch> Matches = new List<ClientSideMatch>();

        /// <summary>
        /// Counts the changes of the match list, so the screen knows when to show it again.
        /// </summary>
        private static int matchesVersion;

        private SpriteManager spriteManager;
        private readonly List<pSprite> matchSprites = new List<pSprite>();
        private int shownVersion = -1;

        internal Lobby(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            spriteManager = new SpriteManager();
            spriteManager.Add(Menu.LoadMenuBackground());
            spriteManager.Add(new pText("Multiplayer Lobby", 24, new Vector2(20, 10), 0.9f, true, Color.White));
            spriteManager.Add(new pButton("New Game", new Vector2(500, 10), new Vector2(120, 30), 0.9f, Color.YellowGreen, newGame_OnClick).SpriteCollection);
            spriteManager.Add(new BackButton(delegate
            {
                PartLobby();
                GameBase.ChangeMode(OsuModes.Menu);
            }).SpriteCollection);

            JoinLobby();
            BanchoClient.UpdateStatus();
            GameBase.LoadComplete();
        }

        private void newGame_OnClick(object sender, EventArgs e)
        {
            Beatmap beatmap = BeatmapManager.Current;
            CreateMatch(new ClientSideMatch(MatchTypes.Standard, MatchScoringTypes.Score, MatchTeamTypes.HeadToHead, PlayModes.Osu,
                GameBase.User.Name + "'s game", string.Empty, bMatch.MAX_PLAYERS, beatmap?.DisplayTitle ?? string.Empty, beatmap?.BeatmapChecksum ?? string.Empty,
                0, Mods.None, GameBase.User.Id));
        }

        /// <summary>
        /// Lists the matches again after the server changed them; a click on one joins it.
        /// </summary>
        private void showMatches()
        {
            shownVersion = matchesVersion;
            spriteManager.RemoveRange(matchSprites);
            matchSprites.Clear();

            lock (Matches)
            {
                for (int i = 0; i < Matches.Count; i++)
                {
                    ClientSideMatch match = Matches[i];
                    pText text = new pText($"{match.gameName} ({match.slotUsedCount}/{match.slotOpenCount}) - {match.beatmapName}", 16,
                        new Vector2(20, 60 + i * 24), 0.9f, true, Color.White);
                    text.IsClickable = true;
                    text.HoverEffect = new Transformation(Color.White, Color.YellowGreen, 0, 100);
                    text.OnClick += delegate { JoinMatch(match.matchId, string.Empty); };
                    matchSprites.Add(text);
                }
            }

            if (matchSprites.Count == 0)
                matchSprites.Add(new pText("No games are open. Make a new one!", 16, new Vector2(20, 60), 0.9f, true, Color.LightGray));
            spriteManager.Add(matchSprites);
        }

        public override void Update()
        {
            if (shownVersion != matchesVersion)
                showMatches();
            base.Update();
        }

        public override void Draw()
        {
            spriteManager.Draw();
            base.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            spriteManager?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enters the lobby; the server then lists its matches, which take the place of those listed before.
        /// </summary>
        internal static void JoinLobby()
        {
            Status = LobbyStatus.Idle;
            lock (Matches)
                Matches.Clear();
            matchesVersion++;
            BanchoClient.SendRequest(RequestType.Osu_LobbyJoin, null);
        }

        internal static void PartLobby()
        {
            Status = LobbyStatus.Off;
            lock (Matches)
                Matches.Clear();
            matchesVersion++;
            BanchoClient.SendRequest(RequestType.Osu_LobbyPart, null);
        }

        internal static void CreateMatch(ClientSideMatch match)
        {
            BanchoClient.SendRequest(RequestType.Osu_MatchCreate, match);
        }

        internal static void JoinMatch(int matchId, string password)
        {
            BanchoClient.SendRequest(RequestType.Osu_MatchJoin, new bMatchJoin(matchId, password));
        }

        internal static void LeaveMatch()
        {
            if (MatchSetup.Match == null)
                return;

            MatchSetup.Match = null;
            Status = LobbyStatus.Idle;
            BanchoClient.SendRequest(RequestType.Osu_MatchPart, null);
            BanchoClient.UpdateStatus();
        }

        internal static void IncomingMatch(ClientSideMatch match)
        {
            lock (Matches)
            {
                Matches.RemoveAll(m => m.matchId == match.matchId);
                Matches.Add(match);
            }
            matchesVersion++;

            if (MatchSetup.Match?.matchId == match.matchId)
                MatchSetup.Match = match;
        }

        internal static void DisbandedMatch(int matchId)
        {
            lock (Matches)
                Matches.RemoveAll(m => m.matchId == matchId);
            matchesVersion++;

            if (MatchSetup.Match?.matchId == matchId)
            {
                MatchSetup.Match = null;
                Status = LobbyStatus.Idle;
            }
        }

        /// <summary>
        /// The server put the player in MatchSetup.Match: its setup screen opens.
        /// </summary>
        internal static void OnJoinSuccess()
        {
            Status = LobbyStatus.Setup;
            IncomingMatch(MatchSetup.Match);
            BanchoClient.UpdateStatus(bStatus.Multiplayer);
            GameBase.Scheduler.Add(() => GameBase.ChangeMode(OsuModes.MatchSetup));
        }

        internal static void OnJoinFail()
        {
            GameBase.Scheduler.Add(() => NotificationManager.ShowMessage("Couldn't join this match.", Color.OrangeRed, 3000));
        }

        internal static void Reset()
        {
            MatchSetup.Match = null;
            Status = LobbyStatus.Off;
            lock (Matches)
                Matches.Clear();
            matchesVersion++;
        }
    }
}
