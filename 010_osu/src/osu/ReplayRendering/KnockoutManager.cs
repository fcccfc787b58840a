/*
 * Runs a knockout view of several replays: the constructor reads every .osr file in a folder into
 * a KnockoutPlayer, and all players share one SpriteManager. The players are shuffled, and each
 * non-Autoplay replay gets its own hue. Each frame during loaded play, Update ranks the living
 * players by score and spaces their score rows vertically. Draw renders the players and the shared
 * sprites and hides the local cursor. Dispose releases the players before the SpriteManager they
 * remove their sprites from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets;
using osu.GameplayElements;
using osu.GameplayElements.Scoring;
using osu.Helpers;
using osu.Input;
using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Helpers;

namespace osu.ReplayRendering
{
    class KnockoutManager : IDisposable
    {
        /// <summary>
        /// Filled by the constructor and set to null by Dispose. The guards in Update and Draw rely
        /// on that null.
        /// </summary>
        public List<KnockoutPlayer> Players;

        /// <summary>
        /// Set once, when at most one player is still alive, so the hiding pass below runs a single
        /// time.
        /// </summary>
        private bool knockoutFinished;

        private bool disposed;

        private SpriteManager spriteManager;

        /// <summary>
        /// Repeated calls do nothing because of the disposed flag. Players are disposed first
        /// because each one removes its sprites from spriteManager, which is disposed afterwards.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            disposed = true;

            if (Players != null)
            {
                foreach (var player in Players)
                    player.Dispose();
                Players.Clear();
                Players = null;
            }

            if (spriteManager != null)
            {
                spriteManager.Dispose();
                spriteManager = null;
            }
        }

        public KnockoutManager(string replayDir)
        {
            Players = new List<KnockoutPlayer>();

            spriteManager = new SpriteManager(true);

            // When the folder is missing, the list stays empty and Update and Draw have no players
            // to handle.
            if (string.IsNullOrEmpty(replayDir) || !Directory.Exists(replayDir))
            {
                NotificationManager.ShowMessageMassive($"Knockout replay folder does not exist:\n{replayDir}", 4000, NotificationManager.NotificationType.Error);
                return;
            }

            foreach (string path in Directory.GetFiles(replayDir))
            {
                if (!path.EndsWith(".osr"))
                    continue;

                Score replay = ScoreManager.ReadReplayFromFile(path);

                // If the compressed replay data was not read from the file, it is loaded from
                // local data before the frames are parsed.
                if (replay.rawReplayCompressed == null)
                    replay.LoadLocalData();
                replay.ReadReplayData();

                Players.Add(new KnockoutPlayer(replay, spriteManager));
            }

            // Fisher-Yates shuffle
            var n = Players.Count;
            while (n > 1)
            {
                var k = RNG.Next(n--);
                var temp = Players[n];
                Players[n] = Players[k];
                Players[k] = temp;
            }

            // The hue is i / Count after the shuffle, so three players get hues 0, 1/3 and 2/3 in
            // an order that changes between runs. Autoplay replays get no colour, so their names
            // cycle through hues instead.
            for (int i = 0; i < Players.Count; i++)
            {
                if ((Players[i].ReplayScore.enabledMods & Mods.Autoplay) == 0)
                {
                    Players[i].SetColor(ColourHelper.HSL2RGB((double)i / Players.Count,
                                                             // Saturation chosen so that all three colors are still visible when significantly blurred.
                                                             0.95,
                                                             0.55));
                }
            }
        }

        public void Update()
        {
            if (disposed || Players == null)
                return;

            if (osu.GameBase.Mode != OsuModes.Play || Player.Instance == null || !Player.Loaded)
                return;

            var activePlayers = Players.Where(x => !x.Dead).ToArray();
            var activeCount = activePlayers.Length;

            if (!knockoutFinished && activeCount <= 1)
            {
                knockoutFinished = true;

                // It's a bit wasteful to go over all players here, but who cares ¯\_^(`-`)_/^¯
                foreach (var player in Players)
                {
                    if (player.Dead)
                        player.HideScoreSprites();
                }
            }

            // The highest score sorts first (see KnockoutPlayer.CompareTo), so that player gets
            // the most negative ScoreY, the top row.
            Array.Sort(activePlayers);

            // Rows are centred on 0 and spaced 9.25 apart. Three players give -9.25, 0 and 9.25.
            // ScoreY is set here before player.Update, so each row's first lazy layout already
            // uses it.
            for (int i = 0; i < activeCount; i++)
                activePlayers[i].ScoreY = (-(activeCount - 1) / 2f + i) * 9.25f;
            foreach (var player in Players)
                player.Update();
        }

        public void Draw()
        {
            if (disposed || Players == null)
                return;

            if (osu.GameBase.Mode != OsuModes.Play || Player.Instance == null || !Player.Loaded)
                return;

            foreach (var player in Players)
                player.Draw();
            if (spriteManager != null)
                spriteManager.Draw();

            // Don't draw local cursor
            InputManager.s_Cursor.CurrentAlpha = 0;
        }
    }
}
