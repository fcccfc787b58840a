/*
 * Runs one play field: a fixed pool of obstacles that scroll left and are moved back to the right
 * once off screen, plus a player, a scrolling ground, a background and a score display. The owning
 * game object drives it through title, run and death phases: EnterTitleScene with UpdateTitle,
 * Reset and StartRun with Update and HandleInput, and BeginDeath with UpdateDeath until
 * DeathFinished is true. checkCollision stores where a dying player should come to rest in
 * deathLandingY, deathCeilingY and allowPipeLandingDuringDeath, so BeginDeath and UpdateDeath must
 * run after it. Coins are assigned to obstacles whenever they are reset for a run or recycled,
 * with rarer kinds weighted by score.
 */
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu_common.Bancho;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using System.Collections.Generic;

namespace FloppyBord
{
    /// <summary>
    /// Owns its obstacles, player and display objects for its whole life; obstacles are created
    /// once here and only repositioned afterwards.
    /// </summary>
    internal class Level
    {
        FloppyBord game;

        FloppyBordPlayer player;
        List<Obstacle> obstacles;
        FloppyBordScoreDisplay scoreDisplay;
        ScrollingBase scrollingBase;
        private LevelBackground background;

        /// <summary>
        /// Horizontal distance between neighbouring obstacles, used for initial layout, resets and
        /// recycling.
        /// </summary>
        const int obstacleSpacing = 170;
        int obstacleCount;
        bool deathFinished;

        /// <summary>
        /// Set by checkCollision and read during death: a Y to settle at, a pipe underside the
        /// player was bumped from, and whether pipe tops may catch the player while falling.
        /// </summary>
        float? deathLandingY;
        float? deathCeilingY;
        bool allowPipeLandingDuringDeath;

        /// <summary>
        /// Coin spawner state: how many pipes have been handed out since the last reset, and the
        /// pipe count at which the next coin appears.
        /// </summary>
        int generatedPipeCount;
        int nextCoinPipeIndex;

        /// <summary>
        /// Score breakpoints; entry i pairs with coinWeights[i], so both arrays must keep the same
        /// length.
        /// </summary>
        static readonly int[] coinThresholds = new int[]
        {
            0, 50, 100, 150, 200, 250, 300, 350, 400, 450, 500
        };

        /// <summary>
        /// Chances of silver, gold and platinum at each breakpoint; whatever is left of 1.0 goes to
        /// bronze.
        /// </summary>
        static readonly CoinTypeWeights[] coinWeights = new CoinTypeWeights[]
        {
            new CoinTypeWeights(0.00f, 0.00f, 0.00f),
            new CoinTypeWeights(0.05f, 0.00f, 0.00f),
            new CoinTypeWeights(0.10f, 0.05f, 0.00f),
            new CoinTypeWeights(0.15f, 0.10f, 0.00f),
            new CoinTypeWeights(0.25f, 0.15f, 0.05f),
            new CoinTypeWeights(0.30f, 0.20f, 0.075f),
            new CoinTypeWeights(0.35f, 0.25f, 0.10f),
            new CoinTypeWeights(0.375f, 0.275f, 0.115f),
            new CoinTypeWeights(0.385f, 0.285f, 0.125f),
            new CoinTypeWeights(0.395f, 0.295f, 0.135f),
            new CoinTypeWeights(0.40f, 0.30f, 0.15f),
        };

        readonly struct CoinTypeWeights
        {
            public readonly float Silver;
            public readonly float Gold;
            public readonly float Platinum;

            public CoinTypeWeights(float silver, float gold, float platinum)
            {
                Silver = silver;
                Gold = gold;
                Platinum = platinum;
            }

            /// <summary>
            /// Blends each chance separately, so a point halfway between two breakpoints gets the
            /// midpoint of each field.
            /// </summary>
            public static CoinTypeWeights Lerp(CoinTypeWeights a, CoinTypeWeights b, float t)
            {
                return new CoinTypeWeights(
                    OsuMathHelper.Lerp(a.Silver, b.Silver, t),
                    OsuMathHelper.Lerp(a.Gold, b.Gold, t),
                    OsuMathHelper.Lerp(a.Platinum, b.Platinum, t));
            }
        }

        public bool DeathFinished => deathFinished;
        public int Score => scoreDisplay.Score;


        /// <summary>
        /// Gap centres are kept 70 units clear of the top of the screen and of the ground's top
        /// edge.
        /// </summary>
        private float MinGapCenter => 70;
        private float MaxGapCenter => scrollingBase.TopY - 70;

        public void RefreshPlayerAppearance()
        {
            player.RefreshAppearance();
        }
        public void PreviewPlayerHat(int hatIndex)
        {
            player.PreviewHat(hatIndex);
        }

        public void ClearPlayerHatPreview()
        {
            player.ClearHatPreview();
        }

        public void HideScoreDisplay()
        {
            scoreDisplay.Hide();
        }

        /// <summary>
        /// Maps a score to coin chances by blending the two breakpoints around it; scores at or
        /// below 0 use the first row and 500 or more use the last.
        /// </summary>
        private CoinTypeWeights GetCoinWeightsForProgress(int pipesCleared)
        {
            if (pipesCleared <= coinThresholds[0])
                return coinWeights[0];

            if (pipesCleared >= coinThresholds[coinThresholds.Length - 1])
                return coinWeights[coinWeights.Length - 1];

            for (int i = 0; i < coinThresholds.Length - 1; i++)
            {
                int start = coinThresholds[i];
                int end = coinThresholds[i + 1];

                if (pipesCleared >= start && pipesCleared < end)
                {
                    // For a score of 75: t = (75 - 50) / 50 = 0.5, blending (0.05, 0, 0) and
                    // (0.10, 0.05, 0) into (0.075, 0.025, 0).
                    float t = (pipesCleared - start) / (float)(end - start);
                    return CoinTypeWeights.Lerp(coinWeights[i], coinWeights[i + 1], t);
                }
            }

            return coinWeights[0];
        }

        /// <summary>
        /// Draws one value in [0, 1) and walks down the bands from rarest to most common,
        /// subtracting each band so that the bands sit end to end.
        /// </summary>
        private FloppyBordCoin.CoinType GetCoinTypeForProgress(int pipesCleared)
        {
            CoinTypeWeights weights = GetCoinWeightsForProgress(pipesCleared);

            float platinumChance = weights.Platinum;
            float goldChance = weights.Gold;
            float silverChance = weights.Silver;

            // With the score-75 weights: platinum has no band, a roll below 0.025 gives gold,
            // below 0.1 gives silver, and anything else gives bronze, so bronze comes up nine
            // times in ten.
            float roll = (float)RNG.NextDouble();

            if (roll < platinumChance)
                return FloppyBordCoin.CoinType.Platinum;

            roll -= platinumChance;
            if (roll < goldChance)
                return FloppyBordCoin.CoinType.Gold;

            roll -= goldChance;
            if (roll < silverChance)
                return FloppyBordCoin.CoinType.Silver;

            return FloppyBordCoin.CoinType.Bronze;
        }

        /// <summary>
        /// Called once per obstacle reset or recycle, which advances the spawner's pipe counter
        /// even when no coin is placed.
        /// </summary>
        private void SpawnCoinForObstacle(Obstacle obstacle)
        {
            if (!ShouldSpawnCoinForNextPipe())
            {
                obstacle.SetCoinSpawned(false, FloppyBordCoin.CoinType.Bronze);
                return;
            }

            // The current score stands in for pipes cleared when choosing the coin kind.
            var coinType = GetCoinTypeForProgress(scoreDisplay.Score);
            obstacle.SetCoinSpawned(true, coinType);
        }

        /// <summary>
        /// Builds enough obstacles to span the screen width with two to spare, spaced
        /// obstacleSpacing apart starting 300 units right of the gameplay edge.
        /// </summary>
        public Level(FloppyBord game)
        {
            this.game = game;

            background = new LevelBackground();
            scrollingBase = new ScrollingBase();

            player = new FloppyBordPlayer();
            obstacles = new List<Obstacle>();
            scoreDisplay = new FloppyBordScoreDisplay();

            // Integer division: a 640-wide screen gives 640 / 170 = 3, plus 2 makes 5 obstacles.
            obstacleCount = FloppyBord.Screen.X / obstacleSpacing + 2;

            float? previousGapCenter = null;

            for (int i = 0; i < obstacleCount; i++)
            {
                Obstacle obstacle = new Obstacle();
                obstacle.Position = new Vector2(FloppyBord.GameplayLeft + 300 + i * obstacleSpacing, FloppyBord.Screen.Y / 2f);
                // Each gap centre is chosen relative to the one before it, so the chain of gaps
                // stays linked from pipe to pipe.
                obstacle.SetObstaclePositions(MinGapCenter, MaxGapCenter, previousGapCenter);
                obstacle.Layout();
                previousGapCenter = obstacle.GapCenter;
                obstacles.Add(obstacle);
            }
        }

        public void RefreshBackgroundAppearance()
        {
            background.RefreshAppearance();
            scrollingBase.RefreshAppearance();
        }

        public void RandomizeBackgroundTheme()
        {
            background.RandomizeTheme();
            background.Reset();
            scrollingBase.RefreshAppearance();
            scrollingBase.Reset();
        }

        /// <summary>
        /// Prepares the attract loop: new background theme, cleared death state, hidden score,
        /// player placed at a fixed title position and obstacles laid out closer in with no coins.
        /// </summary>
        public void EnterTitleScene()
        {
            background.RandomizeTheme();
            background.Reset();
         
            scrollingBase.RefreshAppearance();
            scrollingBase.Reset();

            deathFinished = false;

            deathLandingY = null;
            deathCeilingY = null;
            allowPipeLandingDuringDeath = false;

            scoreDisplay.Reset();
            scoreDisplay.Hide();


            scrollingBase.Reset();

            player.StartTitle(new Vector2(FloppyBord.GameplayLeft + 95, 245));

            // Seeding the first gap at 245 matches the player's starting height, so the first
            // title pipe begins from where the player already is.
            float? previousGapCenter = 245f;

            for (int i = 0; i < obstacles.Count; i++)
            {
                obstacles[i].Reset();
                obstacles[i].Position = new Vector2(FloppyBord.GameplayLeft + 220 + i * obstacleSpacing, FloppyBord.Screen.Y / 2f);
                obstacles[i].SetObstaclePositions(MinGapCenter, MaxGapCenter, previousGapCenter);
                obstacles[i].RefreshAppearance();
                obstacles[i].ClearCoin();

                previousGapCenter = obstacles[i].GapCenter;
            }
        }

        public void UpdateTitle()
        {
            background.Update();

            scrollingBase.Update();

            for (int i = 0; i < obstacles.Count; i++)
            {
                obstacles[i].Update();

                // Title coins only play a sound at half volume; unlike Update, nothing is added to
                // the coin totals.
                int titleCollectedCoins = obstacles[i].TryCollectCoin(player);
                if (titleCollectedCoins > 0)
                {
                    AudioEngine.PlaySample("floppybord-coin-collect", AudioEngine.VolumeUniversal / 2);
                }
            }

            checkObstacles();

            float targetY = GetTitleTargetY();
            player.UpdateTitle(targetY);
        }

        /// <summary>
        /// Picks the obstacle with the smallest X offset from the player, counting pipes up to 40
        /// units behind the player, and returns its gap centre; with no such obstacle the player
        /// aims at mid screen.
        /// </summary>
        private float GetTitleTargetY()
        {
            // Follow the next pipe's center gap
            float playerX = player.Position.X;

            Obstacle nextObstacle = null;
            float closestDistance = float.MaxValue;

            for (int i = 0; i < obstacles.Count; i++)
            {
                float distance = obstacles[i].Position.X - playerX;
                if (distance < closestDistance && distance >= -40)
                {
                    closestDistance = distance;
                    nextObstacle = obstacles[i];
                }
            }

            if (nextObstacle != null)
                return nextObstacle.GapCenter;

            return FloppyBord.Screen.Y / 2f;
        }

        public void HandleInput()
        {
            player.HandleInput();
        }

        /// <summary>
        /// Runs one frame of play: the player moves first so scoring and coin pickup use its new
        /// position, then obstacles are recycled, then collisions are tested.
        /// </summary>
        public void Update()
        {
            background.Update();

            player.Update();

            scrollingBase.Update();

            for (int i = 0; i < obstacles.Count; i++)
            {
                obstacles[i].Update();

                // Each scored obstacle adds one point and plays the point sound.
                if (obstacles[i].TryScore(player.Position.X))
                {
                    scoreDisplay.AddPoint();
                    AudioEngine.PlaySample("floppybord-point");
                }

                int collectedCoins = obstacles[i].TryCollectCoin(player);
                if (collectedCoins > 0)
                {
                    // Collected coins go to the persistent coin balance and to the lifetime total.
                    GaldaRexDatabase.FloppyBordCoins += collectedCoins;
                    GaldaRexDatabase.FloppyBordTotalCoinsCollected += collectedCoins;
                    AudioEngine.PlaySample("floppybord-coin-collect");
                }
            }

            checkObstacles();

            checkCollision();
        }

        public void StartRun()
        {
            player.Flap();
        }

        /// <summary>
        /// Restarts a run: optionally picks a new theme, restarts the coin spawner, clears death
        /// state and lays the obstacles out again from 300 units right of the gameplay edge, each
        /// with a fresh coin decision.
        /// </summary>
        public void Reset(bool randomizeTheme = false)
        {
            if (randomizeTheme)
            {
                background.RandomizeTheme();
                scrollingBase.RefreshAppearance();
            }

            // Must come before the obstacle loop, because SpawnCoinForObstacle counts pipes from
            // this reset.
            ResetCoinSpawner();

            background.Reset();

            deathFinished = false;

            deathLandingY = null;
            deathCeilingY = null;
            allowPipeLandingDuringDeath = false;

            player.Reset();
            scoreDisplay.Reset();
            scrollingBase.Reset();

            float? previousGapCenter = null;

            for (int i = 0; i < obstacles.Count; i++)
            {
                obstacles[i].Reset();
                obstacles[i].Position = new Vector2(FloppyBord.GameplayLeft + 300 + i * obstacleSpacing, FloppyBord.Screen.Y / 2f);
                obstacles[i].SetObstaclePositions(MinGapCenter, MaxGapCenter, previousGapCenter);
                obstacles[i].RefreshAppearance();
                SpawnCoinForObstacle(obstacles[i]);

                previousGapCenter = obstacles[i].GapCenter;
            }
        }

        /// <summary>
        /// Recycles every obstacle whose right edge has moved past x = 0, placing it one spacing to
        /// the right of the current rightmost obstacle and linking its gap to that obstacle's gap.
        /// </summary>
        private void checkObstacles()
        {
            float rightmostX = 0;
            float rightmostGapCenter = FloppyBord.Screen.Y / 2f;

            for (int i = 0; i < obstacles.Count; i++)
            {
                if (obstacles[i].Position.X > rightmostX)
                {
                    rightmostX = obstacles[i].Position.X;
                    rightmostGapCenter = obstacles[i].GapCenter;
                }
            }

            for (int i = 0; i < obstacles.Count; i++)
            {
                if (obstacles[i].Position.X + obstacles[i].Width < 0)
                {
                    obstacles[i].Recycle(
                        rightmostX + obstacleSpacing,
                        FloppyBord.Screen.Y / 2f,
                        MinGapCenter,
                        MaxGapCenter,
                        rightmostGapCenter
                    );

                    SpawnCoinForObstacle(obstacles[i]);

                    // Updating the rightmost marker lets several obstacles recycled in the same
                    // frame line up one after another instead of landing on the same X.
                    rightmostX = obstacles[i].Position.X;
                    rightmostGapCenter = obstacles[i].GapCenter;
                }
            }
        }

        /// <summary>
        /// Only the first obstacle the player touches is handled, and the ground is checked only
        /// when no obstacle was hit.
        /// </summary>
        private void checkCollision()
        {
            for (int i = 0; i < obstacles.Count; i++)
            {
                if (obstacles[i].CollidesWith(player))
                {
                    // Clearing first keeps values from an earlier hit from carrying into this
                    // death.
                    deathLandingY = null;
                    deathCeilingY = null;
                    allowPipeLandingDuringDeath = false;

                    // A hit on a pipe top gives a resting Y directly; a hit on an underside
                    // records the ceiling to bump from, and pipe tops may then catch the falling
                    // player.
                    if (obstacles[i].TryGetDeathLandingY(player, out float landingY))
                    {
                        deathLandingY = landingY;
                    }
                    else if (obstacles[i].TryGetDeathCeilingY(player, out float ceilingY))
                    {
                        deathCeilingY = ceilingY;
                        allowPipeLandingDuringDeath = true;
                    }

                    game.EnterDying();
                    return;
                }
            }

            // Position.Y plus half the height is treated as the player's bottom edge, here and in
            // UpdateDeath.
            if (player.Position.Y + player.Height / 2f >= scrollingBase.TopY)
            {
                deathLandingY = scrollingBase.TopY;
                deathCeilingY = null;
                allowPipeLandingDuringDeath = false;
                game.EnterDying();
                return;
            }
            
        }

        /// <summary>
        /// Resets the finished flag and starts the player's death motion, first pushing it down
        /// from a pipe underside if checkCollision recorded one.
        /// </summary>
        public void BeginDeath()
        {
            deathFinished = false;
            player.BeginDeath();

            if (deathCeilingY.HasValue)
            {
                player.BumpUnder(deathCeilingY.Value);
            }
        }

        /// <summary>
        /// Moves the dying player one frame and stops it on the highest surface it reaches, the
        /// smallest Y among the recorded landing, pipe tops it crossed this frame and the ground
        /// edge.
        /// </summary>
        public void UpdateDeath()
        {
            // The bottom edge before and after the move lets pipe tops and the ground be tested as
            // crossings, so a fast fall within one frame is still caught.
            float previousBottom = player.Position.Y + player.Height / 2f;

            player.UpdateDeath();

            float currentBottom = player.Position.Y + player.Height / 2f;

            // Natural landing: only a surface the player can actually land on.
            // If this pipe started from underneath, it can only become valid here.
            float naturalLandingY = deathLandingY ?? float.MaxValue;

            // float.MaxValue marks that no surface has been reached yet.
            if (allowPipeLandingDuringDeath)
            {
                for (int i = 0; i < obstacles.Count; i++)
                {
                    if (obstacles[i].TryGetLandingY(player, previousBottom, currentBottom, out float pipeLandingY))
                    {
                        naturalLandingY = System.Math.Min(naturalLandingY, pipeLandingY);
                    }
                }
            }

            // The ground only counts on the frame the bottom edge moves from above it to on or
            // below it.
            bool shouldMoveToScrollingBase =
                previousBottom <= scrollingBase.TopY
                && currentBottom >= scrollingBase.TopY;

            if (shouldMoveToScrollingBase)
            {
                naturalLandingY = System.Math.Min(naturalLandingY, scrollingBase.TopY);
            }

            // Once any surface is found the player is placed on it and the death is marked
            // finished.
            if (naturalLandingY < float.MaxValue)
            {
                player.LandOn(naturalLandingY);
                deathFinished = true;
            }
        }

        /// <summary>
        /// The first coin pipe is drawn from RNG.Next(5, 21), so the earliest coin is never before
        /// pipe count 5.
        /// </summary>
        private void ResetCoinSpawner()
        {
            generatedPipeCount = 0;
            nextCoinPipeIndex = RNG.Next(5, 21);
        }

        private bool ShouldSpawnCoinForNextPipe()
        {
            // Coins may begin after 5 pipes, then use a random 5–20 pipe cooldown
            // before the next eligible pipe.
            bool spawnCoin = generatedPipeCount >= 5 && generatedPipeCount == nextCoinPipeIndex;
            // Counts every pipe that asks, coin or not; with a first target of 8, pipes 0 to 7 get
            // none, pipe 8 gets a coin and the next target becomes 9 plus a new draw.
            generatedPipeCount++;

            if (spawnCoin)
            {
                nextCoinPipeIndex = generatedPipeCount + RNG.Next(5, 21);
            }

            return spawnCoin;
        }
    }
}
