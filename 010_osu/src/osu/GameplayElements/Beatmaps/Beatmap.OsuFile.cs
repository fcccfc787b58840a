/*
 * What a .osu file says of its beatmap. The file starts with "osu file format v<version>" and holds
 * [Sections]: General, Metadata and Difficulty of "Key: Value" lines, TimingPoints, Events and HitObjects
 * of comma lists. ReadSections splits the file into its sections (a file without the header is unreadable);
 * ApplySections takes the settings, timing points and object counts from them. Lines that cannot be read
 * are left out and missing values keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using osu.Audio;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        public string ArtistUnicode = string.Empty;
        public string TitleUnicode = string.Empty;
        public string Creator = string.Empty;
        public string Source = string.Empty;
        public string Tags = string.Empty;
        public int BeatmapId;
        public int BeatmapSetId;
        public int BeatmapVersion;
        public PlayModes PlayMode = PlayModes.Osu;
        public int AudioLeadIn;
        public bool Countdown = true;
        public SubmissionStatus submissionStatus = SubmissionStatus.NotSubmitted;

        public float DifficultyHpDrainRate = 5;
        public float DifficultyCircleSize = 5;
        public float DifficultyOverall = 5;
        public float DifficultyApproachRate = 5;
        public double DifficultySliderMultiplier = 1.4;
        public double DifficultySliderTickRate = 1;

        public List<ControlPoint> ControlPoints = new List<ControlPoint>();
        public int ObjectCount;
        public int countNormal;
        public int countSlider;
        public int countSpinner;

        /// <summary>
        /// Length in seconds from the first object to the last, and in milliseconds from the start to the last object.
        /// </summary>
        public int DrainLength;
        public int TotalLength;

        /// <summary>
        /// The local scores of this beatmap, best first.
        /// </summary>
        internal List<Score> Scores = new List<Score>();

        private bool approachRateGiven;

        public string DisplayTitle => Artist + " - " + Title + " [" + Version + "]";
        public string DisplayTitleNoArtist => Title + " [" + Version + "]";
        public string GroupTitle => Artist + " - " + Title + " (" + Creator + ")";
        public bool BeatmapPresent => Filename != null;
        public string FilenameFull => Path.Combine(ContainingFolder ?? string.Empty, Filename ?? string.Empty);

        /// <summary>
        /// The score multiplier of the difficulty: the settings and the object density, 0 to 5; the raw value
        /// is unrounded.
        /// </summary>
        public double DifficultyStarsRaw => (DifficultyHpDrainRate + DifficultyCircleSize + DifficultyOverall +
                                             Math.Max(0, Math.Min(16, DrainLength <= 0 ? 0 : ObjectCount / (double)DrainLength * 8))) / 38 * 5;

        public double DifficultyStars => Math.Round(DifficultyStarsRaw);

        public double BeatsPerMinute
        {
            get
            {
                ControlPoint point = ControlPoints.Find(p => p.timingChange);
                return point == null || point.beatLength <= 0 ? 0 : 60000 / point.beatLength;
            }
        }

        internal Dictionary<string, List<string>> ReadSections()
        {
            Dictionary<string, List<string>> sections = new Dictionary<string, List<string>>();
            List<string> current = null;
            bool header = false;
            foreach (string raw in File.ReadAllLines(FilenameFull))
            {
                string line = raw.Trim();
                if (!header)
                {
                    if (line.Length == 0)
                        continue;
                    if (!line.StartsWith(@"osu file format v", StringComparison.Ordinal))
                        throw new OsuFileUnreadableException();
                    int.TryParse(line.Substring(17), out BeatmapVersion);
                    header = true;
                    continue;
                }
                if (line.Length == 0 || line.StartsWith(@"//", StringComparison.Ordinal))
                    continue;
                if (line.StartsWith(@"[", StringComparison.Ordinal) && line.EndsWith(@"]", StringComparison.Ordinal))
                {
                    string name = line.Substring(1, line.Length - 2);
                    if (!sections.TryGetValue(name, out current))
                        sections[name] = current = new List<string>();
                    continue;
                }
                current?.Add(line);
            }
            if (!header)
                throw new OsuFileUnreadableException();
            return sections;
        }

        internal void ApplySections(Dictionary<string, List<string>> sections)
        {
            foreach (string section in new[] { @"General", @"Metadata", @"Difficulty" })
                if (sections.TryGetValue(section, out List<string> lines))
                    foreach (string line in lines)
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0)
                            ApplySetting(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
                    }
            if (!approachRateGiven)
                DifficultyApproachRate = DifficultyOverall;

            ControlPoints.Clear();
            if (sections.TryGetValue(@"TimingPoints", out List<string> timing))
                foreach (string line in timing)
                {
                    ControlPoint point = ParseControlPoint(line);
                    if (point != null)
                        ControlPoints.Add(point);
                }
            ControlPoints.Sort((a, b) => a.offset.CompareTo(b.offset));

            ObjectCount = countNormal = countSlider = countSpinner = 0;
            int first = -1, last = 0;
            if (sections.TryGetValue(@"HitObjects", out List<string> objects))
                foreach (string line in objects)
                {
                    string[] parts = line.Split(',');
                    if (parts.Length < 5 || !int.TryParse(parts[3], out int type) || !double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double time))
                        continue;
                    ObjectCount++;
                    if ((type & (int)HitObjectType.Normal) > 0) countNormal++;
                    else if ((type & (int)HitObjectType.Slider) > 0) countSlider++;
                    else if ((type & (int)HitObjectType.Spinner) > 0) countSpinner++;
                    int end = (int)time;
                    if ((type & (int)HitObjectType.Spinner) > 0 && parts.Length > 5)
                        int.TryParse(parts[5], out end);
                    if (first < 0 || time < first) first = (int)time;
                    last = Math.Max(last, Math.Max((int)time, end));
                }
            DrainLength = first < 0 ? 0 : (last - first) / 1000;
            TotalLength = last;
        }

        private void ApplySetting(string key, string value)
        {
            float number;
            float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            switch (key)
            {
                case @"AudioFilename": AudioFilename = value; break;
                case @"AudioLeadIn": AudioLeadIn = (int)number; break;
                case @"PreviewTime": PreviewTime = (int)number; break;
                case @"Countdown": Countdown = number != 0; break;
                case @"LetterboxInBreaks": LetterboxInBreaks = number != 0; break;
                case @"EpilepsyWarning": EpilepsyWarning = number != 0; break;
                case @"StackLeniency": StackLeniency = number; break;
                case @"Mode": PlayMode = (PlayModes)(int)number; break;
                case @"Title": Title = value; break;
                case @"TitleUnicode": TitleUnicode = value; break;
                case @"Artist": Artist = value; break;
                case @"ArtistUnicode": ArtistUnicode = value; break;
                case @"Creator": Creator = value; break;
                case @"Version": Version = value; break;
                case @"Source": Source = value; break;
                case @"Tags": Tags = value; break;
                // 0 says the file knows no online id: the one the server gave for the map's checksum stays.
                case @"BeatmapID": if (number > 0) BeatmapId = (int)number; break;
                case @"BeatmapSetID": BeatmapSetId = (int)number; break;
                case @"HPDrainRate": DifficultyHpDrainRate = number; break;
                case @"CircleSize": DifficultyCircleSize = number; break;
                case @"OverallDifficulty": DifficultyOverall = number; break;
                case @"ApproachRate": DifficultyApproachRate = number; approachRateGiven = true; break;
                case @"SliderMultiplier": DifficultySliderMultiplier = number; break;
                case @"SliderTickRate": DifficultySliderTickRate = number; break;
            }
        }

        /// <summary>
        /// offset,beatLength[,meter,sampleSet,sampleIndex,volume,uninherited,effects]; null when unreadable.
        /// A point without the uninherited value is a timing change unless its beat length is negative.
        /// </summary>
        internal static ControlPoint ParseControlPoint(string line)
        {
            string[] parts = line.Split(',');
            if (parts.Length < 2 ||
                !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double offset) ||
                !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double beatLength) ||
                double.IsNaN(beatLength) || beatLength == 0)
                return null;
            int Part(int index, int fallback) => parts.Length > index && int.TryParse(parts[index], out int v) ? v : fallback;
            return new ControlPoint(offset, beatLength, Part(2, 4), (SampleSet)Part(3, 1), Part(4, 0), Part(5, 100),
                                    parts.Length > 6 ? Part(6, 1) == 1 : beatLength > 0, false) { EffectFlags = (EffectFlags)Part(7, 0) };
        }

        /// <summary>
        /// The timing point in force at a time: the last one at or before it, or the first one.
        /// </summary>
        internal ControlPoint ControlPointAt(int time)
        {
            ControlPoint found = null;
            foreach (ControlPoint p in ControlPoints)
            {
                if (found != null && p.offset > time)
                    break;
                found = p;
            }
            return found;
        }

        /// <summary>
        /// The beat length of the timing change in force at a time (of the first one before it starts).
        /// </summary>
        internal double BeatLengthAt(int time)
        {
            ControlPoint found = null;
            foreach (ControlPoint p in ControlPoints)
            {
                if (!p.timingChange)
                    continue;
                if (found != null && p.offset > time)
                    break;
                found = p;
            }
            return found?.beatLength ?? 0;
        }
    }
}
