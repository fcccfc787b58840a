/*
 * Immutable record of one scoring event collected in AnalysisEvents; ReplayRenderController writes
 * its fields in order as time, score, combo and type.
 */
using osu.GameplayElements;

namespace osu.ReplayRendering
{
    internal readonly struct ReplayEvent
    {
        public readonly int time;
        public readonly uint score;
        public readonly int combo;
        public readonly IncreaseScoreType type;

        public ReplayEvent(int time, uint score, int combo, IncreaseScoreType type)
        {
            this.time = time;
            this.score = score;
            this.combo = combo;
            this.type = type;
        }
    }
}
