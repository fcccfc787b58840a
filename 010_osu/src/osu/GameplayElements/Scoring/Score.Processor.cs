/*
 * The score processor of a play, which reckons its total from the judgements it is handed (the play
 * mode's own rules), and the counts it reads under their processor names.
 */
using osu.GameplayElements.Scoring.Processors;

namespace osu.GameplayElements.Scoring
{
    public partial class Score
    {
        internal ScoreProcessor Processor;

        internal virtual float Accuracy => accuracy;

        internal virtual int TotalHits => totalHits;
    }
}
