/*
 * The managed star-rating calculator of a play mode for this beatmap; none for a mode without one.
 */
using osu.GameplayElements.Beatmaps.Difficulty;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        internal DifficultyCalculator CreateDifficultyCalculator(PlayModes mode)
        {
            switch (mode)
            {
                case PlayModes.Osu:
                    return new OsuDifficultyCalculator(this);
                case PlayModes.Taiko:
                    return new TaikoDifficultyCalculator(this);
                case PlayModes.CatchTheBeat:
                    return new CatchDifficultyCalculator(this);
                case PlayModes.OsuMania:
                    return new ManiaDifficultyCalculator(this);
                default:
                    return null;
            }
        }
    }
}
