/*
 * How fast mania notes fall: ConfigManager.sManiaSpeed twentieths of a unit (of the 480-unit stage) a
 * millisecond. With sManiaSpeedBPMScale the speed follows the section's beat length against 120 BPM
 * (500 ms): a beat twice as short falls twice as fast. A beat length of 0 or less takes the plain speed.
 */
using osu.Configuration;

namespace osu.GameModes.Play.Rulesets.Mania
{
    internal static class SpeedMania
    {
        private static double velocity(double beatLength)
        {
            double speed = ConfigManager.sManiaSpeed / 20d;
            return ConfigManager.sManiaSpeedBPMScale && beatLength > 0 ? speed * 500 / beatLength : speed;
        }

        internal static double DistanceAt(double beatLength, double time)
        {
            return time * velocity(beatLength);
        }

        internal static double TimeAt(double beatLength, double distance)
        {
            return distance / velocity(beatLength);
        }
    }
}
