/*
 * Three game-mode controllers, each driven by Update with the elapsed milliseconds and the board.
 * Endless ends only when forced, Blitz ends when one fixed countdown runs out, and Classic runs a
 * timed round per level and adds time when the score gained in the round reaches that level's
 * target. AdvanceOrRestart in each of them just calls Initialize again.
 */
namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public class EndlessController : IBejeweledGameModeController
    {
        /// <summary>
        /// The only end condition for endless play, so IsOver stays false until ForceEnd.
        /// </summary>
        bool forceEnded;

        public bool IsOver => forceEnded;

        public void Initialize()
        {
            forceEnded = false;
        }

        public void Update(int dt, BejeweledGameBoard b)
        {
        }

        public void AdvanceOrRestart()
        {
            Initialize();
        }

        public void ForceEnd()
        {
            forceEnded = true;
        }
    }

    public class BlitzController : IBejeweledGameModeController
    {
        readonly int initialTimeMs;
        int timeMs;

        public bool IsOver => timeMs <= 0;

        public BlitzController(int seconds)
        {
            initialTimeMs = seconds * 1000;
            timeMs = initialTimeMs;
        }

        public void Initialize()
        {
            timeMs = initialTimeMs;
        }

        public void Update(int dt, BejeweledGameBoard b)
        {
            // Clamping at zero keeps IsOver exact, e.g. 300 ms left with dt 500 gives 0, not -200.
            timeMs = System.Math.Max(0, timeMs - dt);
        }

        public void AdvanceOrRestart()
        {
            Initialize();
        }

        public void ForceEnd()
        {
            timeMs = 0;
        }

        public int TimeRemainingMs => timeMs;
    }

    public class ClassicController : IBejeweledGameModeController
    {
        int timeMs;
        uint totalScore;
        uint targetScore;
        uint roundStartScore;

        readonly int roundMs;
        readonly uint[] targets;
        int currentLevelIndex;

        public int CurrentLevel => currentLevelIndex + 1;

        public bool IsOver { get; private set; }

        public ClassicController(int seconds, uint[] levelTargets)
        {
            roundMs = seconds * 1000;
            targets = levelTargets;
        }

        /// <summary>
        /// Must run before Update, because targetScore is only loaded here; an empty targets array
        /// throws.
        /// </summary>
        public void Initialize()
        {
            totalScore = 0;
            currentLevelIndex = 0;
            targetScore = targets[0];
            roundStartScore = 0;
            timeMs = roundMs;
            IsOver = false;
        }

        public void Update(int dt, BejeweledGameBoard b)
        {
            if (IsOver)
                return;

            timeMs = System.Math.Max(0, timeMs - dt);
            // Progress is measured from roundStartScore, e.g. round start 1000, board 2600, target
            // 1500 gives 1600 ≥ 1500, so the level advances.
            totalScore = b.Score;

            if (totalScore - roundStartScore >= targetScore)
            {
                currentLevelIndex++;
                if (currentLevelIndex < targets.Length)
                    targetScore = targets[currentLevelIndex];
                else
                    targetScore = targets[targets.Length - 1]; // Stay on last level

                roundStartScore = totalScore;
                // Leftover time carries over, e.g. 4000 ms left plus a 60000 ms round gives 64000.
                timeMs += roundMs; // Add more time
                // Returning here skips the time-out check, so reaching the target on the frame the
                // clock hits zero does not end the game.
                return;
            }

            if (timeMs == 0)
                IsOver = true;
        }

        public void AdvanceOrRestart()
        {
            Initialize();
        }

        public void ForceEnd()
        {
            IsOver = true;
            timeMs = 0;
        }

        public int TimeRemainingMs => timeMs;

        public uint CurrentRoundScore => totalScore - roundStartScore;

        public uint TargetScore => targetScore;
    }
}
