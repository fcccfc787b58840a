/*
 * The player's own visual settings of a beatmap, kept while the game runs: a background dim of its own (null: the
 * global one) and whether its storyboard, skin and hitsounds are left out. PlayerRank is the best grade of the
 * local scores on it, F when there is none.
 */
using System.Linq;
using osu.GameplayElements.Scoring;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        public int? DimLevel;
        public bool DisableSamples;
        public bool DisableSkin;
        public bool DisableStoryboard;

        internal Rankings PlayerRank => Scores.Count == 0 ? Rankings.F : Scores.Min(s => s.ranking);
    }
}
