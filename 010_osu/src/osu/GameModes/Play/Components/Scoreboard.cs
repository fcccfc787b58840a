/*
 * The players of a multiplayer match with the latest scores the match reported, one entry each, stacked down
 * from topLeft with the highest score first; the versus ranking shows it (Player.scoreBoard).
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameModes.Online;
using osu.Graphics.Sprites;
using osu.Online;
using osu_common.Bancho.Enums;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Play.Components
{
    internal class Scoreboard
    {
        internal const int EntryHeight = 44;

        internal readonly List<ScoreboardEntry> Entries = new List<ScoreboardEntry>();
        internal readonly SpriteManager spriteManager = new SpriteManager();
        internal Vector2 topLeft;

        /// <summary>
        /// The entry of the player at this computer.
        /// </summary>
        internal ScoreboardEntry trackingEntry;

        internal Scoreboard(ClientSideMatch match, bScoreFrame[] frames)
        {
            for (int slot = 0; slot < bMatch.MAX_PLAYERS; slot++)
            {
                if ((match.slotStatus[slot] & SlotStatus.HasPlayer) == 0)
                    continue;

                int id = match.slotId[slot];
                string name = id == GameBase.User.Id ? GameBase.User.Name : UsersManager.GetUserById(id, false)?.Name ?? $"Player {slot + 1}";
                ScoreboardEntry entry = new ScoreboardEntryExtended(name, frames[slot] ?? new bScoreFrame { id = (byte)slot }, spriteManager);
                Entries.Add(entry);
                if (id == GameBase.User.Id)
                    trackingEntry = entry;
            }

            if (trackingEntry == null && Entries.Count > 0)
                trackingEntry = Entries[0];
            Reorder(true);
        }

        /// <summary>
        /// Puts the entries in order of score and moves each to its place.
        /// </summary>
        internal void Reorder(bool instant)
        {
            Entries.Sort((a, b) => b.Frame.totalScore.CompareTo(a.Frame.totalScore));
            for (int i = 0; i < Entries.Count; i++)
                Entries[i].MoveTo(topLeft + new Vector2(0, i * EntryHeight), instant, false);
        }

        internal void Draw()
        {
            spriteManager.Draw();
        }
    }
}
