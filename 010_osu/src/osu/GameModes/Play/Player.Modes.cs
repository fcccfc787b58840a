/*
 * What the player takes from the play mode beside its ruleset: for the modes with a score processor of their
 * own (fruits, mania; taiko with the standard one), the processor that reckons the score, and for mania its
 * own score, which reckons accuracy and grade its way. The processor
 * learns its maxima from a perfect run over the loaded objects, each with its best judgement (a combo's last
 * fruit as its geki, every mania note its 300g), and then takes every judgement of the play.
 */
using System.Collections.Generic;
using osu.Configuration;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Fruits;
using osu.GameplayElements.HitObjects.Mania;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.Scoring.Processors;
using osu_common;

namespace osu.GameModes.Play
{
    internal partial class Player
    {
        /// <summary>
        /// The score of a new play of the current beatmap by the configured user, of the mode's own kind where
        /// it has one (mania).
        /// </summary>
        internal static Score CreateScore(PlayModes mode)
        {
            if (mode == PlayModes.OsuMania)
                return new ScoreMania(BeatmapManager.Current, ConfigManager.sUsername);
            return new Score(BeatmapManager.Current.BeatmapChecksum, ConfigManager.sUsername, 0, 0);
        }

        /// <summary>
        /// The score processor of a mode for a score (none for standard), its maxima learnt from a perfect
        /// run over the loaded objects.
        /// </summary>
        internal static ScoreProcessor CreateScoreProcessor(Score score, PlayModes mode, List<HitObject> hitObjects)
        {
            ScoreProcessor processor;
            switch (mode)
            {
                case PlayModes.Taiko:
                    processor = new ScoreProcessorOsu(score);
                    break;
                case PlayModes.CatchTheBeat:
                    processor = new ScoreProcessorFruits(score);
                    break;
                case PlayModes.OsuMania:
                    processor = new ScoreProcessorMania(score);
                    break;
                default:
                    return null;
            }

            foreach (HitObject h in hitObjects)
            {
                IncreaseScoreType best = h is HitCircleFruitsTickTiny ? IncreaseScoreType.FruitTickTiny
                    : h is HitCircleFruitsTick ? IncreaseScoreType.FruitTick
                    : h is HitCircleFruitsSpin ? IncreaseScoreType.SpinnerBonus
                    : h.LastInCombo || h is HitCircleMania ? IncreaseScoreType.Hit300g : IncreaseScoreType.Hit300;
                processor.Add(new ScoreChange(best, h.CountCombo, true));
            }
            processor.Reset(true);
            return processor;
        }

        /// <summary>
        /// Hands a judgement to the score's processor, if it has one, which then gives the score's total.
        /// </summary>
        internal static void AddScoreChange(Score score, IncreaseScoreType value, bool increaseCombo)
        {
            if (score.Processor == null)
                return;
            score.Processor.Add(new ScoreChange(value, increaseCombo, true));
            score.totalScore = score.Processor.TotalScore;
        }
    }
}
