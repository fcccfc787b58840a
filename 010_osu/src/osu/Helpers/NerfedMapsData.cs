/*
 * Supplies the multiplier CustomPPCalculator applies for listed maps. It returns 0.75 when the
 * title or artist contains a listed phrase, otherwise a per-creator factor, otherwise 1.0. The
 * phrase check runs first and returns at once, so a phrase match and a listed creator never stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace osu.Helpers
{
    //this is all just to nerf speedup packs since they're basically not rankable on official servers that has PP.
    public static class NerfedMapsData
    {
        /// <summary>
        /// Entries must stay lower case, because they are matched against lower-cased title and
        /// artist text; an entry with capitals would never match.
        /// </summary>
        private static readonly string[] NERFED_TITLE_PATTERNS = new string[]
        {
            "speed-up",
            "speed up",
            "sped up",
            "speed-up map",
            "speed up map pack",
            "sped up pack",
            "over speed-up pack"
        };

        /// <summary>
        /// Looked up with the dictionary's default case-sensitive comparer, using the creator
        /// string exactly as given with no lower-casing.
        /// </summary>
        private static readonly Dictionary<string, double> MAPPER_NERFS = new Dictionary<string, double>
        {
            {"mapper01", 0.70},
            {"mapper02", 0.95},
            {"mapper03", 0.95},
            {"mapper04", 0.95},
            {"mapper05", 0.95},
            {"mapper06", 0.65},
            {"mapper07", 0.95},
            {"mapper08", 0.75},
            {"mapper09", 0.40},
            {"mapper10", 0.75},
            {"mapper11", 0.75},
            {"mapper12", 0.65}
        };

        private const double MAPSET_NERF_MULTIPLIER = 0.75; // 25% nerf for speed-up maps

        public static double ShouldNerfMap(string title, string artist, string creator, int mods)
        {
            // Mod bit 128 lightens the mapper-specific nerf
            bool HDApplied = (mods & 128) != 0;

            // ToLower uses the current culture. A null title or artist becomes empty, so Contains
            // is never called on null.
            string titleLower = title?.ToLower() ?? "";
            string artistLower = artist?.ToLower() ?? "";

            // Check title and artist for speed-up patterns
            foreach (string pattern in NERFED_TITLE_PATTERNS)
            {
                if (titleLower.Contains(pattern) || artistLower.Contains(pattern))
                {
                    return MAPSET_NERF_MULTIPLIER;
                }
            }

            // Check mapper-specific nerfs
            if (!string.IsNullOrEmpty(creator))
            {
                if (MAPPER_NERFS.ContainsKey(creator))
                {
                    double nerfMultiplier = MAPPER_NERFS[creator];

                    // Extra 5% on top of the mapper nerf
                    if (HDApplied)
                    {
                        // For example, a creator listed at 0.40 with bit 128 set gives 0.40 × 0.95
                        // = 0.38.
                        return nerfMultiplier * 0.95;
                    }

                    return nerfMultiplier;
                }
            }

            return 1.0; // No nerf
        }
    }
}
