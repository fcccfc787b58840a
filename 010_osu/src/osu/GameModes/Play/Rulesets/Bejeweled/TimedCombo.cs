/*
 * Tracks a combo level that climbs with each Advance call and falls back to zero when its time
 * window runs out through Tick; the window shrinks as the level rises. Multiplier turns the level
 * into a score factor that grows by 0.05 per level above one.
 */
using osu.Helpers;
using System;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public sealed class TimedCombo
    {
        private readonly int baseWindowMs;
        private readonly double curve;
        private readonly int minWindowMs;
        private readonly int maxLevel;          // optional cap

        public int Level { get; private set; }
        public int TimeRemainingMs { get; private set; }

        /// <summary>
        /// Level 1 gives 1.0, level 3 gives 1.1 and level 25 gives 2.2. Level 0 also gives 1.
        /// </summary>
        public float Multiplier => Level <= 0 ? 1f : 1f + 0.05f * (Level - 1);

        public TimedCombo(int baseWindowMs = 3500, double curve = 0.5, int minWindowMs = 750, int maxLevel = 25)
        {
            this.baseWindowMs = baseWindowMs;
            this.curve = curve;
            this.minWindowMs = minWindowMs;
            this.maxLevel = maxLevel;
        }

        public void Reset()
        {
            Level = 0;
            TimeRemainingMs = 0;
        }

        public void Tick(int dt)
        {
            // With no combo running, the timer stays idle.
            if (Level <= 0) return;

            TimeRemainingMs -= dt;
            // When the window runs out, the level drops straight to 0 rather than one step.
            if (TimeRemainingMs <= 0)
                Reset();
        }

        public bool Advance()
        {
            // The level stops at maxLevel, but each call still refills the window.
            Level = Math.Min(maxLevel, Level + 1);

            // The window shrinks with log(level)/log(maxLevel) raised to curve. With the defaults,
            // level 1 gives 3500 ms, and level 5 gives x = 0.5, factor ≈ 0.707 and about 1555 ms.
            // Level 25 gives 750 ms.
            double x = OsuMathHelper.Clamp(Math.Log(Level) / Math.Log(maxLevel), 0.0, 1.0);
            double factor = Math.Pow(x, curve);
            double windowMs = baseWindowMs - (baseWindowMs - minWindowMs) * factor;

            if (windowMs < minWindowMs) windowMs = minWindowMs;

            TimeRemainingMs = (int)windowMs;
            // Returns true from the second consecutive advance on.
            return Level >= 2;
        }
    }
}
