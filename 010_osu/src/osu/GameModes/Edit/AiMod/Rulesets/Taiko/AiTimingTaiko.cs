/*
 * Adds a taiko-specific timing check to the editor's automatic checks: a suggestion is reported
 * for each kiai-enabled control point that is followed by another one less than four beats later,
 * and then the base timing rules run.
 */
using System.Collections.Generic;
using System.Text;
using osu.Audio;
using osu.GameModes.Edit.AiMod.Rulesets.Osu;
using osu_common.Helpers;

namespace osu.GameModes.Edit.AiMod.Rulesets.Taiko
{
    internal sealed class AiTimingTaiko : AiTiming
    {
        public AiTimingTaiko()
        {
        }

        protected override void RunAllRules()
        {
            var mgr = Editor.Instance.eventManager;

            List<ControlPoint> kiaiPoints = AudioEngine.ControlPoints.FindAll(t => t.KiaiMode);

            for (int i = 0; i < kiaiPoints.Count; i++)
            {
                // Beat length is taken at the earlier point; at 500 ms per beat, points 1500 ms
                // apart (under 2000) add one report.
                if (i < kiaiPoints.Count - 1 && kiaiPoints[i + 1].Offset - kiaiPoints[i].Offset < 4 * AudioEngine.BeatLengthAt(kiaiPoints[i].Offset, false))
                    Reports.Add(new AiReport(Severity.Suggestion, LocalisationManager.GetString(OsuString.AITimingTaiko_KiaiToggledTooOften)));
            }

            base.RunAllRules();
        }
    }
}
