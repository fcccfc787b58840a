/*
 * Checks a single difficulty's metadata and settings. It covers ASCII-only romanised fields, stack
 * leniency, drain time, whole-number difficulty values behind a config setting, genre and language
 * tags, and custom combo colours. It then sorts the map into a BeatmapDifficulty band from its
 * star rating. RunAllRules calls runMetaCheck, then runDifficultyCheck, then two virtual hooks
 * that are empty here. Because of this order, subclass overrides of the hooks can read the
 * Difficulty field.
 */
using Microsoft.Xna.Framework;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.Graphics.Skinning;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using osu.Configuration;
using Color = System.Drawing.Color;
using osu.Localisation;
using AiReport = osu.GameModes.Edit.AiMod.AIReport;

namespace osu.GameModes.Edit.AiMod.Rulesets.Osu
{
    class AIMeta : AiModRuleset
    {
        /// <summary>
        /// Set by runDifficultyCheck during RunAllRules; it holds its default until that has run.
        /// </summary>
        public BeatmapDifficulty Difficulty;

        /// <summary>
        /// Whether the stack leniency is checked (modes that stack no objects leave it out).
        /// </summary>
        protected bool checkStacking = true;

        /// <summary>
        /// Reads BeatmapManager.Current on every access; runMetaCheck declares its own local of the
        /// same name instead.
        /// </summary>
        protected Beatmap map => BeatmapManager.Current;

        public override AiModType Type => AiModType.Meta;

        public AIMeta()
        {
        }

        protected override void RunAllRules(List<HitObjectBase> hitObjects)
        {
            runMetaCheck();
            runDifficultyCheck();
            checkLetterboxAndCountdown();
            checkStatistics();
        }

        /// <summary>
        /// The checks of a mode's letterbox and countdown settings.
        /// </summary>
        protected virtual void checkLetterboxAndCountdown()
        {
        }

        /// <summary>
        /// The checks of a mode's difficulty settings against its object counts and difficulty.
        /// </summary>
        protected virtual void checkStatistics()
        {
        }

        /// <summary>
        /// Treats any char above 127 as non-ASCII; an empty string passes.
        /// </summary>
        private bool asciiOnly(string str)
        {
            foreach (char c in str)
                if (c > 127)
                    return false;
            return true;
        }

        protected void runMetaCheck()
        {
            Beatmap map = BeatmapManager.Current;

            if (!asciiOnly(map.Artist)) Reports.Add(new AiReport(Severity.Error, LocalisationManager.GetString(OsuString.AIMeta_RomanizedArtistUnicode)));
            if (!asciiOnly(map.Title)) Reports.Add(new AiReport(Severity.Error, LocalisationManager.GetString(OsuString.AIMeta_RomanizedTitleUnicode)));
            if (!asciiOnly(map.Version)) Reports.Add(new AiReport(Severity.Error, LocalisationManager.GetString(OsuString.AIMeta_DifficultyNameUnicode)));

            // The accepted range is 0.3 to 0.9 inclusive, and the check is skipped when a subclass
            // clears checkStacking.
            if (checkStacking && (map.StackLeniency < 0.3 || map.StackLeniency > 0.9)) Reports.Add(new AiReport(Severity.Warning, LocalisationManager.GetString(OsuString.AIMeta_IncorrectStackLeniency)));
            // The limit is 30 and is passed into the message; a DrainLength of exactly 30 is still
            // reported.
            if (map.DrainLength <= 30) Reports.Add(new AiReport(Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AIMeta_DrainTimeTooShort), 30)));

            if (ConfigManager.sAiModCheckIxnolixSpecific)
            {
                // x % 1 is the fractional part, so for example a CS of 4.5 gives 0.5 and is
                // reported, while 4.0 gives 0 and passes.
                if (map.DifficultyCircleSize % 1 != 0) Reports.Add(new AiReport(Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AIMeta_WholeValueRequired), "CS")));
                if (map.DifficultyApproachRate % 1 != 0) Reports.Add(new AiReport(Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AIMeta_WholeValueRequired), "AR")));
                if (map.DifficultyHpDrainRate % 1 != 0) Reports.Add(new AiReport(Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AIMeta_WholeValueRequired), "HP")));
                if (map.DifficultyOverall % 1 != 0) Reports.Add(new AiReport(Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AIMeta_WholeValueRequired), "OD")));
            }

            //tags check
            string tagsLower = (map.Tags ?? string.Empty).ToLowerInvariant();

            // Tags are matched as lowercase substrings, so a keyword found inside a longer word
            // also counts, and null tags are treated as empty.
            bool genreDetected = false;
            bool languageDetected = false;

            string[] genreStrings = { "video game", "videogame", "anime", "rock", "pop", "hip hop", "hiphop", "electronic", "metal", "classical", "folk", "jazz", "novelty" };
            string[] languageStrings = { "english", "japanese", "chinese", "instrumental", "korean", "french", "german", "swedish", "spanish", "italian", "russian", "polish" };

            foreach (string genreString in genreStrings)
                if (tagsLower.Contains(genreString))
                {
                    genreDetected = true;
                    break;
                }

            foreach (string languageString in languageStrings)
                if (tagsLower.Contains(languageString))
                {
                    languageDetected = true;
                    break;
                }

            if (!genreDetected)
                Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMeta_MissingTagCategory), "genre", "\"rock\", \"pop\", \"electronic\", etc")));

            if (!languageDetected)
                Reports.Add(new AiReport(Severity.Warning, string.Format(LocalisationManager.GetString(OsuString.AIMeta_MissingTagCategory), "language", "\"english\", \"japanese\", \"instrumental\", etc")));

            // Without custom colours this is an error; with them, at least two of the keys Combo1
            // to Combo8 must exist with a non-zero alpha.
            if (!map.CustomColours)
                Reports.Add(new AiReport(Severity.Error, LocalisationManager.GetString(OsuString.AIMeta_NoCustomComboColours)));
            else
            {
                int numColours = 0;
                for (int i = 1; i <= 8; i++)
                {
                    string comboN = "Combo" + i;
                    if (SkinManager.BeatmapColours.ContainsKey(comboN))
                    {
                        if (SkinManager.BeatmapColours[comboN].A > 0)
                            numColours++;
                    }
                }
                if (numColours < 2)
                    Reports.Add(new AiReport(Severity.Error, string.Format(LocalisationManager.GetString(OsuString.AIMeta_NotEnoughCustomComboColours), 2)));
            }
        }

        /// <summary>
        /// Two threshold tables are used, chosen by the old-star-ratings setting. For example, a
        /// rating of 3.0 is Normal under the old DifficultyEyupStars table (&lt; 3.5) but Hard
        /// under the StarDisplay table (2.7 ≤ 3.0 &lt; 4). Only the StarDisplay table has an
        /// ExpertPlus band, for 6.5 and above.
        /// </summary>
        private void runDifficultyCheck()
        {
            if (ConfigManager.sOldStarRatings)
            {
                double val = BeatmapManager.Current.DifficultyEyupStars;
                if (val < 2) Difficulty = BeatmapDifficulty.Easy;
                else if (val < 3.5) Difficulty = BeatmapDifficulty.Normal;
                else if (val < 4.5) Difficulty = BeatmapDifficulty.Hard;
                else if (val < 5) Difficulty = BeatmapDifficulty.Insane;
                else Difficulty = BeatmapDifficulty.Expert;
            }
            else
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
}
