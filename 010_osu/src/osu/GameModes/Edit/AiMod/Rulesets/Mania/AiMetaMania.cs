/*
 * Runs beatmap metadata checks for mania maps on top of the shared AIMeta checks. It turns off the
 * inherited stacking check and warns when letterbox in breaks or a countdown is set before running
 * the base letterbox and countdown checks. It then judges HP drain against the difficulty tier,
 * and OD against the share of sliders among all objects.
 */
using System;
using osu.Graphics.Renderers;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameplayElements.HitObjects.Mania;
using osu.GameplayElements.Scoring.Processors;
using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets.Mania;
using osu.GameModes.Edit.AiMod.Rulesets.Osu;
using osu_common.Helpers;
using osu.Localisation;
using AiReport = osu.GameModes.Edit.AiMod.AIReport;


namespace osu.GameModes.Edit.AiMod.Rulesets.Mania
{
    internal sealed class AiMetaMania : AIMeta
    {
        public AiMetaMania()
        {
            // Cleared in the constructor so the flag is already false before any check reads it.
            checkStacking = false;
        }

        protected override void checkLetterboxAndCountdown()
        {
            if (map.LetterboxInBreaks)
            {
                Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMetaMania_NoManiaLetterbox)));
            }

            if (map.Countdown)
            {
                Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMetaMania_NoManiaCountdown)));
            }
            
            // The base checks run after the mania warnings, so those warnings come first in
            // Reports.
            base.checkLetterboxAndCountdown();
        }

        protected override void checkStatistics()
        {
            // HP is rounded with Math.Round's default banker's rounding, so 3.5 becomes 4 and
            // passes, while 6.5 becomes 6 and is still flagged on Hard or above.
            if (Math.Round(map.DifficultyHpDrainRate) < 4 && Difficulty < BeatmapDifficulty.Hard)
            {
                Reports.Add(new AiReport(Severity.Info, LocalisationManager.GetString(OsuString.AIMetaMania_EasyHpBelow4)));
            }
            else if (Math.Round(map.DifficultyHpDrainRate) < 7 && Difficulty >= BeatmapDifficulty.Hard)
            {
                Reports.Add(new AiReport(Severity.Info, LocalisationManager.GetString(OsuString.AIMetaMania_HardHpBelow7)));
            }

            // Both counts are cast to double so the division does not truncate to zero. With zero
            // objects the ratio is NaN or infinity, every ratio test is false, and only the
            // OD-below-5 branch can fire.
            double sliderRatio = (double)map.countSlider / (double)map.ObjectCount;
            // At most one OD report is added, and the first match wins. For example, ratio 0.03
            // with OD 7.4 takes this branch, ratio 0.1 with OD 6 takes the next one, and ratio 0.3
            // with OD 4 takes the last.
            if (sliderRatio < 0.05 && Math.Round(map.DifficultyOverall) < 8)
            {
                Reports.Add(new AiReport(Severity.Info, LocalisationManager.GetString(OsuString.AIMetaMania_VeryLowSliderOdBelow8)));
            }
            else if (sliderRatio < 0.25 && Math.Round(map.DifficultyOverall) < 7)
            {
                Reports.Add(new AiReport(Severity.Info, LocalisationManager.GetString(OsuString.AIMetaMania_LowSliderOdBelow7)));
            }
            else if (Math.Round(map.DifficultyOverall) < 5)
            {
                Reports.Add(new AiReport(Severity.Info, LocalisationManager.GetString(OsuString.AIMetaMania_OdBelow5)));
            }
        }
    }
}
