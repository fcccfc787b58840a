/*
 * The matches the tournament screen may watch: it enters the server's lobby and lists the open
 * matches under the control panel; a click on one watches it. A match named "Team A vs Team B" names
 * the two teams. The watched match follows the server's updates and is dropped when it is disbanded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Online;
using osu.Graphics.Sprites;

namespace osu.GameModes.Other.Tournament
{
    internal sealed class TournamentLobby
    {
        private readonly Tournament tournament;
        private readonly SpriteManager spriteManager = new SpriteManager(true);
        private readonly List<pSprite> matchSprites = new List<pSprite>();
        private readonly float depth;
        private string shownMatches;

        internal ClientSideMatch SpectatingMatch;

        internal TournamentLobby(Tournament tournament, SpriteManager background, float depth)
        {
            this.tournament = tournament;
            this.depth = depth;

            Lobby.JoinLobby();
        }

        /// <summary>
        /// Takes the server's latest state of the watched match, and lists the matches again when they changed.
        /// </summary>
        internal void Update()
        {
            string matches = string.Empty;
            lock (Lobby.Matches)
            {
                if (SpectatingMatch != null)
                    SpectatingMatch = Lobby.Matches.Find(m => m.matchId == SpectatingMatch.matchId);
                Lobby.Matches.ForEach(m => matches += m.matchId + m.gameName + "\n");
            }

            if (matches != shownMatches)
                showMatches(matches);
        }

        internal void Draw()
        {
            spriteManager.Draw();
        }

        /// <summary>
        /// Watches a match and names the teams after it.
        /// </summary>
        internal void Spectate(ClientSideMatch match)
        {
            SpectatingMatch = match;

            string[] teams = match.gameName.Split(new[] { @" vs " }, 2, StringSplitOptions.None);
            tournament.SetMatch(teams[0].Trim(), teams.Length > 1 ? teams[1].Trim() : string.Empty);
        }

        private void showMatches(string matches)
        {
            shownMatches = matches;
            spriteManager.RemoveRange(matchSprites);
            matchSprites.Clear();

            Vector2 position = tournament.ControlPanelLocation + new Vector2(0, 80);
            lock (Lobby.Matches)
            {
                foreach (ClientSideMatch match in Lobby.Matches)
                {
                    pText text = new pText(match.gameName, 7.5f, position, depth, true, Color.White) { IsClickable = true };
                    text.HoverEffect = new Transformation(Color.White, Color.YellowGreen, 0, 100);
                    text.OnClick += delegate { Spectate(match); };
                    matchSprites.Add(text);
                    position.Y += 10;
                }
            }

            spriteManager.Add(matchSprites);
        }
    }
}
