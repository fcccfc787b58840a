/*
 * Checks a difficulty's timing for the editor's mod report. It looks at the length of the hit
 * object span against the audio, the audio lead-in, kiai sections and snapping, timing points
 * placed before the first uninherited point, duplicate points, the preview point and the audio
 * bitrate. RunAllRules calls PublicCheck first. It then sets Difficulty from the star display
 * rating and, for Easy and Normal maps only, warns when there are no breaks. Findings go to the
 * inherited Reports list, and most are placed at time -1 so they do not point to a spot in the
 * map.
 */
using osu.Audio;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using System;
using System.Collections.Generic;
using System.IO;
using Un4seen.Bass.AddOn.Tags;
using osu_common.Helpers;
using osu.Configuration;
using osu.Localisation;
using AiReport = osu.GameModes.Edit.AiMod.AIReport;

namespace osu.GameModes.Edit.AiMod.Rulesets.Osu
{
    class AITiming : AiModRuleset
    {
        /// <summary>
        /// Filled in by runDifficultyCheck inside RunAllRules, after PublicCheck has run.
        /// </summary>
        public BeatmapDifficulty Difficulty;

        public override AiModType Type => AiModType.Timing;

        public AITiming()
        {
        }

        /// <summary>
        /// All times are in milliseconds. mapDrainEnd stays 0 with no hit objects, which also
        /// becomes the end used for the last control point below.
        /// </summary>
        protected void PublicCheck(List<HitObjectBase> hitObjects)
        {
            int mapDrainEnd = 0;
            int mapDuration = 0;
            if (hitObjects.Count > 0)
            {
                mapDrainEnd = hitObjects[hitObjects.Count - 1].EndTime;
                // The duration runs from the first object's start to the last object's end, so the
                // list is taken to be in time order.
                mapDuration = mapDrainEnd - hitObjects[0].StartTime;

                // Over 5 minutes (300000) warns only with outdated checks on; under 30 seconds
                // (30000) is always an error.
                if (mapDuration > 5 * 60 * 1000 && ConfigManager.sAiModOutdatedChecks) //check for beatmap length
                    Reports.Add(new AiReport(-1, Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AITiming_BeatmapTooLongRank), 5), -1));
                else if (mapDuration < 30 * 1000)
                    Reports.Add(new AiReport(-1, Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AITiming_BeatmapTooShortRankable), 30), -1));

                // Warns when the objects cover less than 80% of the audio; for example, 60000 of
                // 90000 gives 0.67.
                if (mapDuration * 1.0 / AudioEngine.AudioLength < 0.8) //songlength
                    Reports.Add(new AiReport(-1, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_Mp3LongerThanMap), -1));
            }

            if (hitObjects.Count > 0 && ConfigManager.sAiModCheckIxnolixSpecific)
            {
                int firstHitObjectTime = hitObjects[0].StartTime;
                int leadin = BeatmapManager.Current.AudioLeadIn;
                int minSafeLeadin = 0;

                // Rounds the gap below 1500 up to a multiple of 50. For example, a first object at
                // 1234 gives (266 + 49) / 50 * 50 = 300, so a lead-in of 200 is reported as 100
                // too short.
                if (firstHitObjectTime < 1500)
                    minSafeLeadin = ((1500 - firstHitObjectTime + 49) / 50) * 50;

                if (leadin < minSafeLeadin)
                {
                    int diff = minSafeLeadin - leadin;
                    Reports.Add(new AiReport(-1, Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AITiming_LeadInTooShort), diff, minSafeLeadin), -1));
                }
                else if (leadin > minSafeLeadin)
                {
                    int diff = leadin - minSafeLeadin;
                    Reports.Add(new AiReport(-1, Severity.Warning, (minSafeLeadin == 0 ? string.Format(LocalisationManager.GetString(OsuString.AITiming_LeadInUnnecessary), diff) : string.Format(LocalisationManager.GetString(OsuString.AITiming_LeadInTooLong), diff, minSafeLeadin)), -1));
                }
            }

            List<ControlPoint> cPoints = AudioEngine.ControlPoints;
            int kiaiTimes = 0;
            int kiaiDuration = 0;
            bool inKiai = false;
            double lastKiaiEnd = 0;
            bool noFirstUninheritedPoint = true;
            for (int i = 0; i < cPoints.Count; ++i)
            {
                ControlPoint cPoint = cPoints[i];
                // A point's span runs to the next point's offset; the last point runs to
                // mapDrainEnd.
                int endTime = (i == cPoints.Count - 1 ? mapDrainEnd : (int)cPoints[i + 1].offset);
                int point = (int)cPoint.offset;

                //if previous point is nonkiai and this is a kiai point then count it
                if (endTime - point > 0 && cPoint.kiaiMode)
                {
                    kiaiDuration += endTime - point;
                    if (i > 0 && !cPoints[i - 1].kiaiMode)
                        ++kiaiTimes;
                }

                //give error for every point before the first uninherited point
                if (noFirstUninheritedPoint)
                {
                    // Inherited points before the first uninherited one are errors, each placed at
                    // its span's end time.
                    if (!cPoint.TimingChange)
                    {
                        Reports.Add(new AiReport(endTime, Severity.Error, LocalisationManager.GetString(OsuString.AITiming_FirstInheritedPoint)));
                    }
                    else
                    {
                        noFirstUninheritedPoint = false;
                        if (cPoint.KiaiMode)
                            Reports.Add(new AiReport(endTime, Severity.Error, LocalisationManager.GetString(OsuString.AITiming_FirstUninheritedKiai)));
                    }
                }

                //check for duplicate uninherited/inherited points
                if (i > 0 && cPoint.Equals(cPoints[i - 1]))
                    Reports.Add(new AiReport((int)cPoint.offset, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_OverlappingTimingPoints)));

                // inKiai tracks kiai transitions, so the snap and spacing checks run once at each
                // kiai start and once at each kiai end.
                if (cPoint.kiaiMode && !inKiai)
                {
                    inKiai = true;

                    if (ConfigManager.sImGuiForms)
                    {
                        if (AiModWindowImGui.TestBeatSnap((int)cPoint.offset))
                            Reports.Add(new AiReport((int)cPoint.offset, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_UnsnappedKiai)));
                    }
                    else
                    {
                        if (AiModWindowImGui.TestBeatSnap((int)cPoint.offset))
                            Reports.Add(new AiReport((int)cPoint.offset, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_UnsnappedKiai)));
                    }


                    // lastKiaiEnd starts at 0, so a first kiai starting before 15000 is also
                    // reported. For example, a kiai ending at 60000 followed by one starting at
                    // 70000 leaves a gap of 10000 and warns.
                    if (cPoint.offset - lastKiaiEnd < 15000 && ConfigManager.sAiModOutdatedChecks)
                    {
                        Reports.Add(new AiReport((int)cPoint.offset, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_KiaiTooShort), -1));
                    }
                }
                else if (!cPoint.kiaiMode && inKiai)
                {
                    inKiai = false;
                    if (ConfigManager.sImGuiForms)
                    {
                        if (AiModWindowImGui.TestBeatSnap((int)cPoint.offset))
                            Reports.Add(new AiReport((int)cPoint.offset, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_UnsnappedKiaiEnd)));
                        lastKiaiEnd = cPoint.offset;
                    }
                    else
                    {
                        if (AiModWindowImGui.TestBeatSnap((int)cPoint.offset))
                            Reports.Add(new AiReport((int)cPoint.offset, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_UnsnappedKiaiEnd)));
                        lastKiaiEnd = cPoint.offset;
                    }
                }
            }

            // Uses integer thirds and halves of the duration. For example, a 240000 map warns when
            // kiai totals more than 80000; maps between 90000 and 180000 get no kiai-amount
            // warning.
            if (mapDuration > 3 * 60 * 1000 && kiaiDuration > mapDuration / 3 && ConfigManager.sAiModOutdatedChecks)
                Reports.Add(new AiReport(-1, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_TooMuchKiai), -1));
            else if (mapDuration < (int)(1.5 * 60 * 1000) && kiaiDuration > mapDuration / 2 && ConfigManager.sAiModOutdatedChecks)
                Reports.Add(new AiReport(-1, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_TooMuchKiaiTvSize), -1));

            // A negative preview time is taken as "no preview point set".
            if (BeatmapManager.Current.PreviewTime < 0)
                Reports.Add(new AiReport(-1, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_NoPreviewPoint), -1));

            // Still true after the loop means the last kiai section never had a closing non-kiai
            // point.
            if (inKiai) //if no kiai end
                Reports.Add(new AiReport(-1, Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_NoKiaiEnd), -1));

            //Audio properties tests
            TAG_INFO audioTagInfo = AudioEngine.GetAudioTagInfo(Path.Combine(BeatmapManager.Current.ContainingFolderAbsolute, BeatmapManager.Current.AudioFilename));
            // A null tag result skips the bitrate checks. The format is taken as OGG by file
            // extension and as MP3 otherwise, with a maximum of 208 for OGG and 192 for MP3.
            // Anything below 128 is an error; for example, an MP3 at 224 is reported as too high.
            if (audioTagInfo != null)
            {
                string format = (audioTagInfo.filename.EndsWith(".ogg", StringComparison.OrdinalIgnoreCase) ? "OGG" : "MP3");
                int maxBitrate = (format == "OGG" ? 208 : 192);
                if (audioTagInfo.bitrate < 128)
                    Reports.Add(new AiReport(Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AITiming_LowAudioBitrateDetailed), audioTagInfo.bitrate, 128)));
                if (audioTagInfo.bitrate > maxBitrate)
                    Reports.Add(new AiReport(Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AITiming_HighAudioBitrateDetailed), audioTagInfo.bitrate, format, maxBitrate)));
            }
        }

        protected override void RunAllRules(List<HitObjectBase> hitObjects)
        {
            PublicCheck(hitObjects);
            // Needs an open editor, since the break list comes from Editor.Instance.
            EventManager events = Editor.Instance.eventManager;

            runDifficultyCheck();
            if (Difficulty == BeatmapDifficulty.Easy || Difficulty == BeatmapDifficulty.Normal)
            {
                // Only maps with more than 3 objects are asked to have a break.
                if (events.eventBreaks.Count == 0 && hitObjects.Count > 3)
                    Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AITiming_NoBreaktime)));
            }
        }

        /// <summary>
        /// Uses the same StarDisplay thresholds as AIMeta's new-rating table; for example, 2.5
        /// falls in Normal.
        /// </summary>
        private void runDifficultyCheck()
        {
            double val = BeatmapManager.Current.StarDisplay;
            if (val < 2) Difficulty = BeatmapDifficulty.Easy;
            else if (val < 2.7) Difficulty = BeatmapDifficulty.Normal;
            else if (val < 4) Difficulty = BeatmapDifficulty.Hard;
            else if (val < 5.3) Difficulty = BeatmapDifficulty.Insane;
            else if (val < 6.5) Difficulty = BeatmapDifficulty.Expert;
            else Difficulty = BeatmapDifficulty.ExpertPlus;
        }
    }
}
