/*
 * Taiko timing ruleset that flags kiai control points placed too close together, then runs the
 * inherited checks through PublicCheck.
 */
using System.Collections.Generic;
using osu.Audio;
using osu.GameModes.Edit.AiMod.Rulesets.Osu;
using osu.GameplayElements.HitObjects;
using osu_common.Helpers;
using osu.Localisation;
using AiReport = osu.GameModes.Edit.AiMod.AIReport;

namespace osu.GameModes.Edit.AiMod.Rulesets.Taiko
{
    internal class AITimingTaiko : AITiming
    {
        internal AITimingTaiko()
        {
        }

        protected override void RunAllRules(List<HitObjectBase> hitObjects)
        {
            var eventManager = Editor.Instance.eventManager;

            // Only control points with kiaiMode set are kept, in ControlPoints order.
            List<ControlPoint> kiai = AudioEngine.ControlPoints.FindAll(t => t.kiaiMode);

            for (int i = 0; i < kiai.Count; i++)
            {
                // Each adjacent pair less than four beats apart adds one error, with the beat
                // length taken at the earlier point. E.g. with 500 ms beats, points at 10000 and
                // 11500 are 1500 apart, below 2000.
                if (i < kiai.Count -1 && kiai[i + 1].offset - kiai[i].offset < AudioEngine.beatLengthAt(kiai[i].offset) * 4)
                {
                    Reports.Add(new AiReport(Severity.Error, LocalisationManager.GetString(OsuString.AITimingTaiko_KiaiToggledTooOften)));
                }
            }

            PublicCheck(hitObjects);
        }
    }
}
