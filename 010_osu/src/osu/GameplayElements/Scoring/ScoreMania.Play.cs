/*
 * The mania score as the player counts it: a 300g (the mode's 320) is also counted as a 300 and a 100k
 * (the mode's 200) as a 100, so the mode's own 300s and 100s are what remains. Its accuracy and grade
 * are the ones the results screen shows.
 */
namespace osu.GameplayElements.Scoring
{
    sealed partial class ScoreMania
    {
        internal override int Count300 => count300 - countGeki;

        internal override int Count100 => count100 - countKatu;

        internal override float accuracy => Accuracy;

        internal override Rankings ranking => Rank;
    }
}
