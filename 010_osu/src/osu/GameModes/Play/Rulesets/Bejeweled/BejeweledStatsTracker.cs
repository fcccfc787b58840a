/*
 * Counts matches and special gems during one Bejeweled game and turns them into a ScoreRecord for
 * saving. StartGame must run before the Record methods, which ignore calls while no game is in
 * progress, and EndGame freezes the elapsed time. GenerateScoreRecord fills the mode-specific
 * fields that BejeweledScoreStorage checks: Round for Classic and TotalTimeMs for Endless, with
 * zero for other modes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public class BejeweledStatsTracker
    {
        private DateTime gameStartTime;
        private DateTime gameEndTime;
        /// <summary>
        /// Gates every Record method. StartGame sets it, and EndGame and Reset clear it.
        /// </summary>
        private bool gameInProgress;

        private BejeweledGameMode currentMode;
        /// <summary>
        /// Starts at 1 after Reset and is written into Classic records only.
        /// </summary>
        private uint currentRound;

        public uint TotalMatches { get; private set; }
        public uint Hypercubes { get; private set; }
        public uint LightningGems { get; private set; }
        public uint FlameGems { get; private set; }
        public uint BonusTimeGemsIgnited { get; private set; }

        public BejeweledStatsTracker(BejeweledGameMode mode)
        {
            currentMode = mode;
            Reset();
        }

        public void Reset()
        {
            TotalMatches = 0;
            Hypercubes = 0;
            LightningGems = 0;
            FlameGems = 0;
            BonusTimeGemsIgnited = 0;
            // Reset leaves the start and end times untouched.
            currentRound = 1;
            gameInProgress = false;
        }

        public void StartGame()
        {
            gameStartTime = DateTime.Now;
            gameInProgress = true;
        }

        public void EndGame()
        {
            gameEndTime = DateTime.Now;
            gameInProgress = false;
        }

        public void RecordMatches(List<List<Point>> straightMatches, List<BejeweledMatchEngine.LightningMatch> lightningMatches)
        {
            if (!gameInProgress)
            {
                return;
            }

            // Each straight or lightning match counts once, whatever its size.
            TotalMatches += (uint)(straightMatches.Count + lightningMatches.Count);
        }

        public void RecordSpecialGemCreated(GemType specialType, bool isFlame, bool isLightning)
        {
            if (!gameInProgress)
            {
                return;
            }

            // A Hypercube counts only as a Hypercube, and a gem flagged both flame and lightning
            // counts only as flame.
            if (specialType == GemType.Hypercube)
            {
                Hypercubes++;
            }
            else if (isFlame)
            {
                FlameGems++;
            }
            else if (isLightning)
            {
                LightningGems++;
            }
        }

        public void RecordBonusTimeIgnition(List<Point> specialGems, Gem[,] grid)
        {
            if (!gameInProgress)
            {
                return;
            }

            foreach (Point gemPos in specialGems)
            {
                // The grid is indexed [X, Y]. A gem with several special traits still adds one,
                // and a position listed twice counts twice.
                Gem gem = grid[gemPos.X, gemPos.Y];
                if (gem.Type == GemType.Hypercube || gem.IsFlame || gem.IsLightning)
                {
                    BonusTimeGemsIgnited++;
                }
            }
        }

        public void SetCurrentRound(uint round)
        {
            currentRound = round;
        }

        public long GetTotalTimeMs()
        {
            // While a game runs, time is measured up to now. After EndGame it stays fixed at end
            // minus start.
            if (gameInProgress)
            {
                TimeSpan elapsed = DateTime.Now - gameStartTime;
                return (long)elapsed.TotalMilliseconds;
            }
            else
            {
                TimeSpan elapsed = gameEndTime - gameStartTime;
                return (long)elapsed.TotalMilliseconds;
            }
        }

        public ScoreRecord GenerateScoreRecord(uint finalScore)
        {
            // ScoreId stays 0 until SaveScore assigns one, and Date is the current time while
            // running, else the end time. Round and TotalTimeMs are zero outside Classic and
            // Endless. IsValidScore therefore needs a Classic round of at least 1 and an Endless
            // time of at least 10000 ms. GemCount comes from the configuration, and storage
            // accepts only 5 or 7.
            ScoreRecord record = new ScoreRecord
            {
                ScoreId = 0,
                Score = finalScore,
                Date = gameInProgress ? DateTime.Now : gameEndTime,
                UserId = osu.GameBase.User.Id,
                UserName = osu.GameBase.User.Name,
                TotalMatches = TotalMatches,
                Hypercubes = Hypercubes,
                LightningGems = LightningGems,
                FlameGems = FlameGems,
                Mode = currentMode,
                Round = currentMode == BejeweledGameMode.Classic ? currentRound : 0,
                TotalTimeMs = currentMode == BejeweledGameMode.Endless ? GetTotalTimeMs() : 0,
                BonusTimeGemsIgnited = BonusTimeGemsIgnited,
                Version = "Digital Client 6.0.1",
                GemCount = (int)osu.Configuration.ConfigManager.sBejeweledGemCount
            };

            return record;
        }
    }
}
