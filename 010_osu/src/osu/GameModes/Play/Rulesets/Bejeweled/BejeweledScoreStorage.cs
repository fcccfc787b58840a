/*
 * Keeps local Bejeweled scores in a JSON file with an in-memory cache and passes saved scores on
 * to BejeweledClient.SubmitScore. SaveScore checks a record with IsValidScore, reads the list
 * through LoadAllScores, gives the record the next free ScoreId, rewrites the whole file and
 * replaces the cache. The query methods all read through LoadAllScores, so once the cache is
 * filled the file is not read again. Errors while reading, saving or clearing are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using osu_common.Helpers;
using osu.Helpers;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public static class BejeweledScoreStorage
    {
        /// <summary>
        /// Relative path; SaveScore creates its folder before writing.
        /// </summary>
        private static readonly string ScoreFilePath = GeneralHelper.Combine(
            "Data",
            "GaldaRexBlitz",
            "scores.json");

        /// <summary>
        /// Stays null until a read succeeds. Once filled, it mirrors the file and spares later
        /// reads.
        /// </summary>
        private static List<ScoreRecord> cachedScores = null;

        public static void SaveScore(ScoreRecord score)
        {
            try
            {
                // Invalid records are dropped silently, neither written nor submitted.
                if (!IsValidScore(score))
                {
                    return;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(ScoreFilePath));

                List<ScoreRecord> allScores = LoadAllScores();
                // LoadAllScores leaves the cache null only when reading or parsing the file
                // failed.
                if (cachedScores == null)
                {
                    // existing score file could not be read; keep it as it is
                    osu.Online.BejeweledClient.SubmitScore(score);
                    return;
                }

                // New IDs continue from the largest stored one: stored IDs 3 and 7 give 8, and an
                // empty list gives 1. The passed record itself is changed.
                uint highestId = 0;
                foreach (ScoreRecord s in allScores)
                {
                    if (s.ScoreId > highestId) highestId = s.ScoreId;
                }
                score.ScoreId = highestId + 1;

                allScores.Add(score);

                // The whole list is rewritten on every save, not appended.
                string json = JsonConvert.SerializeObject(allScores, Formatting.Indented);
                File.WriteAllText(ScoreFilePath, json);

                // Submission comes after the local write, so a failed write, caught below, also
                // skips submission.
                osu.Online.BejeweledClient.SubmitScore(score);

                cachedScores = allScores;
            }
            catch (Exception)
            {
            }
        }

        private static bool IsValidScore(ScoreRecord score)
        {
            // A record passes only with a nonzero score and match count, a user name that is not
            // blank, its mode's own check and a gem count of 5 or 7.
            if (score.Score == 0) return false;
            if (score.TotalMatches == 0) return false;
            if (string.IsNullOrEmpty(score.UserName) || score.UserName.Trim().Length == 0) return false;

            switch (score.Mode)
            {
                case BejeweledGameMode.Classic:
                    if (score.Round == 0) return false;
                    break;
                case BejeweledGameMode.Endless:
                    // Endless games shorter than 10 seconds are rejected.
                    if (score.TotalTimeMs < 10000) return false;
                    break;
                case BejeweledGameMode.Blitz:
                    // A Blitz score smaller than its match count is rejected.
                    if (score.Score < score.TotalMatches)
                        return false;
                    break;
            }

            if (score.GemCount != 5 && score.GemCount != 7) return false;

            return true;
        }

        public static List<ScoreRecord> LoadAllScores()
        {
            if (cachedScores != null)
            {
                // Callers get a copy, so changes to the returned list leave the cache alone.
                return new List<ScoreRecord>(cachedScores);
            }

            try
            {
                if (!File.Exists(ScoreFilePath))
                {
                    cachedScores = new List<ScoreRecord>();
                    return cachedScores;
                }

                string json = File.ReadAllText(ScoreFilePath);
                // A file holding JSON null gives an empty list rather than null.
                cachedScores = JsonConvert.DeserializeObject<List<ScoreRecord>>(json) ?? new List<ScoreRecord>();

                return new List<ScoreRecord>(cachedScores);
            }
            catch (Exception)
            {
                // On a read or parse failure the cache stays null, so the next call tries the file
                // again.
                return new List<ScoreRecord>();
            }
        }

        public static List<ScoreRecord> GetScores(BejeweledGameMode mode, int gemCount, int maxResults)
        {
            List<ScoreRecord> allScores = LoadAllScores();
            List<ScoreRecord> filtered = new List<ScoreRecord>();

            // filter by mode and gem count
            foreach (ScoreRecord score in allScores)
            {
                if (score.Mode == mode && score.GemCount == gemCount)
                {
                    filtered.Add(score);
                }
            }

            // sorted by score
            for (int i = 0; i < filtered.Count - 1; i++)
            {
                for (int j = 0; j < filtered.Count - 1 - i; j++)
                {
                    // Bubble sort, highest score first. Swapping only on a strict less-than keeps
                    // tied scores in their stored order.
                    if (filtered[j].Score < filtered[j + 1].Score)
                    {
                        ScoreRecord temp = filtered[j];
                        filtered[j] = filtered[j + 1];
                        filtered[j + 1] = temp;
                    }
                }
            }

            // get top results
            List<ScoreRecord> result = new List<ScoreRecord>();
            // A maxResults of zero or less gives an empty list.
            int resultCount = Math.Min(maxResults, filtered.Count);
            for (int i = 0; i < resultCount; i++)
            {
                result.Add(filtered[i]);
            }

            return result;
        }

        public static ScoreRecord GetPersonalBest(BejeweledGameMode mode, int gemCount, int userId)
        {
            List<ScoreRecord> allScores = LoadAllScores();

            ScoreRecord best = default(ScoreRecord);
            bool found = false;

            foreach (ScoreRecord score in allScores)
            {
                if (score.Mode == mode && score.GemCount == gemCount && score.UserId == userId)
                {
                    // When scores are equal, the first record found is kept.
                    if (!found || score.Score > best.Score)
                    {
                        best = score;
                        found = true;
                    }
                }
            }

            // With no record matching mode, gem count and user, the default ScoreRecord is
            // returned.
            return found ? best : default(ScoreRecord);
        }

        public static void ClearAllScores()
        {
            try
            {
                if (File.Exists(ScoreFilePath))
                {
                    File.Delete(ScoreFilePath);
                    // Emptying the cache together with the file keeps later reads from returning
                    // the deleted scores.
                    cachedScores = new List<ScoreRecord>();
                }
            }
            catch (Exception)
            {
            }
        }

        public static void PrintStorageStats()
        {
            List<ScoreRecord> allScores = LoadAllScores();

            BejeweledGameMode[] modes = { BejeweledGameMode.Classic, BejeweledGameMode.Blitz, BejeweledGameMode.Endless };
            BejeweledGemCount[] gemCounts = { BejeweledGemCount.Five, BejeweledGemCount.Seven };

            foreach (BejeweledGameMode mode in modes)
            {
                foreach (BejeweledGemCount gemCount in gemCounts)
                {
                    int count = 0;
                    uint topScore = 0;

                    foreach (ScoreRecord score in allScores)
                    {
                        if (score.Mode == mode && score.GemCount == (int)gemCount)
                        {
                            count++;
                            if (score.Score > topScore) topScore = score.Score;
                        }
                    }
                }
            }
        }
    }
}
