/*
 * Checks a whole beatmap set for the editor's mod report. Each difficulty in the current beatmap's
 * folder is compared with the current one on metadata, audio settings and uninherited timing. The
 * folder's files are then scanned for total size, video and the number of long audio tracks.
 * RunAllRules does this in one pass: it counts difficulties per mode and tracks the lowest
 * standard star rating while comparing. It then adds the mode-count warnings and calls checkFiles
 * last, and every finding is added to the inherited Reports list as a warning.
 */
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu_common.Helpers;
using osu.Graphics.Skinning;
using osu.Configuration;
using osu.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;
using osu_common;
using Color = System.Drawing.Color;
using osu.Localisation;
using AiReport = osu.GameModes.Edit.AiMod.AIReport;

namespace osu.GameModes.Edit.AiMod.Rulesets.Osu
{
    class AIMapset : AiModRuleset
    {
        public override AiModType Type => AiModType.Mapset;

        internal AIMapset()
        {
        }

        /// <summary>
        /// The hitObjects argument is not read here; this ruleset works from BeatmapManager's
        /// loaded beatmaps and from files on disk.
        /// </summary>
        protected override void RunAllRules(List<HitObjectBase> hitObjects)
        {
            Beatmap map = BeatmapManager.Current;
            // Set membership is decided only by sharing the same absolute folder path, and the
            // list includes the current difficulty itself.
            List<Beatmap> mapsetBeatmaps = BeatmapManager.Beatmaps.FindAll(m => m.ContainingFolderAbsolute == map.ContainingFolderAbsolute);
            int standardDifficulties = 0, taikoDifficulties = 0, maniaDifficulties = 0;
            // Starts at 5, so if the set has no standard difficulty the value stays 5 and the
            // "easier difficulty" warning below still fires, because 5 > 3.25.
            double lowestStarDifficulty = 5;
            for (int i = 0; i < mapsetBeatmaps.Count; i++)
            {
                Beatmap mapToTest = mapsetBeatmaps[i];

                // Mode tallies run before the checksum skip, so the current difficulty is counted
                // in its own mode's total.
                if (mapToTest.PlayMode == osu_common.PlayModes.Taiko) taikoDifficulties++;
                if (mapToTest.PlayMode == osu_common.PlayModes.OsuMania) maniaDifficulties++;

                if (mapToTest.PlayMode == osu_common.PlayModes.Osu)
                {
                    standardDifficulties++;
                    if (mapToTest.DifficultyEyupStars < lowestStarDifficulty) lowestStarDifficulty = mapToTest.DifficultyEyupStars;
                }

                // Skips comparing the current difficulty against itself; any other difficulty with
                // the same checksum is skipped too.
                if (mapToTest.BeatmapChecksum == map.BeatmapChecksum) continue; // Checking for matching difficulty

                // Each field is compared with != and reported with the other difficulty's Version
                // name. For strings this is an exact, case-sensitive match, so for example tags
                // differing only in letter case still warn.
                if (mapToTest.Artist != map.Artist)         Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingArtist), mapToTest.Version)));
                if (mapToTest.Title != map.Title)           Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingTitle), mapToTest.Version)));
                if (mapToTest.ArtistUnicode != map.ArtistUnicode)   Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingUnicodeArtist), mapToTest.Version)));
                if (mapToTest.TitleUnicode != map.TitleUnicode)     Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingUnicodeTitle), mapToTest.Version)));
                if (mapToTest.Source != map.Source)         Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingSource), mapToTest.Version)));
                if (mapToTest.Tags != map.Tags)             Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingTags), mapToTest.Version)));
                if (mapToTest.AudioFilename != map.AudioFilename) Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingAudioFile), mapToTest.Version)));
                if (mapToTest.AudioLeadIn != map.AudioLeadIn) Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingLeadin), mapToTest.Version)));
                if (mapToTest.PreviewTime != map.PreviewTime) Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingPreviewTime), mapToTest.Version)));
                if (mapToTest.Countdown != map.Countdown)   Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingCountdown), mapToTest.Version)));
                if (mapToTest.LetterboxInBreaks != map.LetterboxInBreaks) Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_ConflictingLetterbox), mapToTest.Version)));

                // Runs for every other difficulty, but returns at once when the audio files
                // differ.
                checkTimingPoints(map, mapToTest);
            }

            // Each of these fires when exactly one difficulty of that mode exists, and only when
            // the outdated-checks setting is on.
            if (standardDifficulties == 1 && ConfigManager.sAiModOutdatedChecks) Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMapset_MissingStandardDiff)));
            if (lowestStarDifficulty > 3.25 && ConfigManager.sAiModOutdatedChecks) Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMapset_MissingEasierDiff)));
            if (taikoDifficulties == 1 && ConfigManager.sAiModOutdatedChecks) Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMapset_MissingTaikoDiff)));
            if (maniaDifficulties == 1 && ConfigManager.sAiModOutdatedChecks) Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMapset_MissingManiaDiff)));

            checkFiles();
        }

        /// <summary>
        /// Compares only uninherited (timingChange) points, keyed by offset truncated to whole
        /// milliseconds. For example, if origin has points at 100 (beatLength 500) and 2000.7
        /// (beatLength 400) and diff has only 100 (500), there is 1 match against counts of 1 and
        /// 2, so a warning names the diff.
        /// </summary>
        private void checkTimingPoints(Beatmap origin, Beatmap diff)
        {
            // Difficulties on different audio files are not expected to share timing, so no
            // comparison is made.
            if (origin.AudioFilename != diff.AudioFilename)
                return;

            Dictionary<int, double> timingDictionary = new Dictionary<int, double>();
            List<osu.Audio.ControlPoint> originTimingChangePoints = origin.TimingPoints.FindAll(t => t.timingChange);
            List<osu.Audio.ControlPoint> diffTimingChangePoints = diff.TimingPoints.FindAll(t => t.timingChange);
            for (int i = 0; i < originTimingChangePoints.Count; ++i)
                timingDictionary[(int)originTimingChangePoints[i].offset] = originTimingChangePoints[i].beatLength;

            int numMatches = 0;
            for (int i = 0; i < diffTimingChangePoints.Count; ++i)
            {
                int offset = (int)diffTimingChangePoints[i].offset;
                if (timingDictionary.ContainsKey(offset) && timingDictionary[offset] == diffTimingChangePoints[i].beatLength)
                {
                    // Removing the matched key stops a second diff point at the same offset from
                    // matching it again.
                    timingDictionary.Remove(offset);
                    ++numMatches;
                }
            }

            if (numMatches != diffTimingChangePoints.Count || numMatches != originTimingChangePoints.Count)
                Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_UninheritedTimingPointsConflictWithDiff), diff.Version)));
        }

        private void checkFiles()
        {
            // Scans every file in the set folder, including subfolders.
            DirectoryInfo mapsetDirectory = new DirectoryInfo(BeatmapManager.Current.ContainingFolderAbsolute);
            FileInfo[] mapsetFiles = mapsetDirectory.GetFiles("*", SearchOption.AllDirectories);
            long filesize = 0;
            bool hasVideo = false;
            int numAudioFilesOver20Sec = 0;
            foreach (FileInfo file in mapsetFiles)
            {
                filesize += file.Length;

                FileType fileType = GeneralHelper.GetFileType(file.Name);
                if (fileType == FileType.Video) hasVideo = true;
                // Reported per file, by name, when that config setting is on.
                if (ConfigManager.sAiModCheckIxnolixSpecific && isNonPreferredIxnolixVideo(file.Name))
                    Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_NonPreferredVideoFormat), file.Name)));

                if (fileType == FileType.AudioTrack)
                {
                    // Each audio-type file is opened and loaded to read its length; the stream is
                    // closed by the using block after the track is disposed.
                    using (Stream audioStream = File.OpenRead(file.FullName))
                    {
                        AudioTrackBass track = new AudioTrackBass(audioStream, true, false);
                        if (track.Length > 20000) numAudioFilesOver20Sec++;
                        track.Dispose();
                    }
                }
            }

            // Bytes are turned into kilobytes, so the limits are 10240 KB (10 MB) without video
            // and 24576 KB (24 MB) with any video file present.
            filesize /= 1024;
            if (hasVideo == false && filesize > 10240)
                Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMapset_LargeFilesize)));
            else if (hasVideo == true && filesize > 24576)
                Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMapset_LargeFilesizeVideo)));

            // Warns only when two or more audio files each have a Length above 20000.
            if (numAudioFilesOver20Sec > 1) Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMapset_MultipleAudioFiles), numAudioFilesOver20Sec)));
        }

        /// <summary>
        /// Matches the extension returned by GeneralHelper.GetExtension against "mp4" and "m4v"
        /// exactly, so any other spelling does not match.
        /// </summary>
        private static bool isNonPreferredIxnolixVideo(string filename)
        {
            string extension = GeneralHelper.GetExtension(filename);

            if (extension == "mp4" || extension == "m4v")
            {
                return true;
            }

            return false;
        }
    }
}
