/*
 * The timing mode of the editor as its newer code sees it: a time snapped to a division of the beat
 * of the timing section in force at a reference time. Without timing sections the time stays as it is.
 */
using osu.Audio;

namespace osu.GameModes.Edit.Modes
{
    internal class EditorModeTiming
    {
        protected readonly Editor editor;

        public EditorModeTiming(Editor e)
        {
            editor = e;
        }

        internal int BeatSnapValue(double time, int divisor, int referenceTime)
        {
            if (AudioEngine.TimingPoints.Count == 0)
                return (int)time;

            double offset = AudioEngine.beatOffsetAt(referenceTime);
            double length = AudioEngine.beatLengthAt(referenceTime) / divisor;

            int multiplier = (int)System.Math.Floor((time - offset) / length);
            double lower = multiplier * length + offset;
            double upper = lower + length;

            return time - lower < upper - time ? (int)System.Math.Round(lower) : (int)System.Math.Round(upper);
        }
    }
}
