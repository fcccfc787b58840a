/*
 * The spectator clients of the tournament screen: one process of this client for each player slot
 * of the two teams (TournamentLayout.ClientCount), each in its own folder under the tournament folder
 * (its own settings, and its own single-instance pipe through TMPDIR). The box each client's window
 * covers is marked on the screen with the player of its slot in the watched match.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Online;
using osu.Graphics.Sprites;
using osu.Online.Drawable;

namespace osu.GameModes.Other.Tournament
{
    internal sealed class TournamentClientManager
    {
        private readonly Tournament tournament;
        private readonly List<Process> clients = new List<Process>();
        private readonly List<pText> labels = new List<pText>();

        internal TournamentClientManager(Tournament tournament, SpriteManager spriteManager)
        {
            this.tournament = tournament;

            for (int i = 0; i < TournamentLayout.ClientCount; i++)
            {
                pText label = new pText(string.Empty, 10, TournamentLayout.ClientPositions[i] / GameBase.WindowRatio, 1.01f, true, Color.White) { Field = FieldTypes.Window };
                labels.Add(label);
                spriteManager.Add(label);
            }

            Reset();
        }

        /// <summary>
        /// The folder that client i runs in.
        /// </summary>
        internal static string ClientPath(int i) => Path.Combine(OsuMain.UserPath, Tournament.SkinDirectory, @"Client " + (i + 1));

        /// <summary>
        /// Starts every client afresh and names the player each watches.
        /// </summary>
        internal void Reset()
        {
            Kill();

            ClientSideMatch match = tournament.Lobby?.SpectatingMatch;
            for (int i = 0; i < TournamentLayout.ClientCount; i++)
            {
                string path = ClientPath(i);
                Directory.CreateDirectory(path);

                ProcessStartInfo start = new ProcessStartInfo(OsuMain.FullPath) { WorkingDirectory = path, UseShellExecute = false };
                start.EnvironmentVariables[@"TMPDIR"] = path;
                clients.Add(Process.Start(start));

                User player = match != null && match.UserSlots[i] != null ? match.UserSlots[i] : null;
                labels[i].Text = player?.Name ?? string.Empty;
            }
        }

        /// <summary>
        /// Ends every client still running.
        /// </summary>
        internal void Kill()
        {
            foreach (Process client in clients)
            {
                if (client != null && !client.HasExited)
                    client.Kill();
            }

            clients.Clear();
        }
    }
}
