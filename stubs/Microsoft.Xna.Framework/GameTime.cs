// Stand-in for the XNA framework: GameTime, the total and per-frame elapsed game time.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime()
        {
        }

        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; set; }
        public TimeSpan ElapsedGameTime { get; set; }
        public bool IsRunningSlowly { get; set; }
    }
}
