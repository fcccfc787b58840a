/*
 * Taiko metadata checks layered on AIMeta. It warns about beatmap settings that don't suit Taiko,
 * then runs the shared meta checks from the base class. Reports carry only a severity and a
 * localised message, with no time.
 */
using System.Collections.Generic;
using osu.Configuration;
using osu.GameModes.Edit.AiMod.Rulesets.Osu;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu_common.Helpers;
using osu.Localisation;
using AiReport = osu.GameModes.Edit.AiMod.AIReport;

namespace osu.GameModes.Edit.AiMod.Rulesets.Taiko
{
    internal class AIMetaTaiko : AIMeta
    {
        public AIMetaTaiko() { }

        protected override void RunAllRules(List<HitObjectBase> hitObjects)
        {
            // Letterbox and slider velocity are always checked, while epilepsy, countdown and
            // OD/HP are checked only when the outdated-checks setting is on. OD and HP must each
            // lie from 4 to 7, so OD 8 or HP 3.5 warns. The multiplier must equal exactly 1.4 or
            // 1.6, otherwise an Info report is added.
            Beatmap map = BeatmapManager.Current;

            // No letterbox
            if (map.LetterboxInBreaks)
                Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMetaTaiko_NoLetterboxTaiko)));
            // No epilepsy warning
            if (ConfigManager.sAiModOutdatedChecks && map.EpilepsyWarning)
                Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMetaTaiko_NoEpilepsyTaiko)));
            // No countdown
            if (ConfigManager.sAiModOutdatedChecks && map.Countdown)
                Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMetaTaiko_NoCountdownTaiko)));
            // Bad OD/HP
            if (ConfigManager.sAiModOutdatedChecks && (map.DifficultyOverall < 4 || map.DifficultyOverall > 7 || map.DifficultyHpDrainRate < 4 || map.DifficultyHpDrainRate > 7))
                Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMetaTaiko_BadOdHpTaiko)));
            // Bad SV
            if (map.DifficultySliderMultiplier != 1.4 && map.DifficultySliderMultiplier != 1.6)
                Reports.Add(new AiReport(Severity.Info, LocalisationManager.GetString(OsuString.AIMetaTaiko_BadSvTaiko)));

            // The shared checks run after the Taiko ones, so their reports follow in the list.
            runMetaCheck();
        }
    }
}
