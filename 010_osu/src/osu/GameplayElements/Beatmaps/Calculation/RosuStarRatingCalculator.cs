/*
 * Computes star ratings, performance-point summaries and per-score performance points by passing a
 * beatmap's raw file bytes to a native library through P/Invoke. Each entry point follows the same
 * steps: read the file, pin it while a native map handle is parsed, convert that map to the target
 * play mode, query it, and free the map in a finally block so every exit path releases it.
 * CalculateStarRatings fills the beatmap's per-mode caches for a set of mod combinations, and
 * GetPPSummary reads those caches and parses afresh on a miss. Score calculation goes through a
 * separate difficulty-attributes handle that the caller releases with FreeDifficultyAttrs.
 */
using osu.GameplayElements.Scoring;
using osu_common;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace osu.GameplayElements.Beatmaps.Calculation
{
    /// <summary>
    /// Map handles never outlive the method that parsed them. The one handle handed back to callers
    /// is the attributes handle from BuildDifficultyAttrs.
    /// </summary>
    public class RosuStarRatingCalculator : StarRatingCalculator
    {
        /// <summary>
        /// A zero return means parsing failed, and every caller treats IntPtr.Zero as "no map" and
        /// skips that mode or returns a default.
        /// </summary>
        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe IntPtr rosu_pp_parse(byte* data, int len);

        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern void rosu_pp_free(IntPtr map);

        /// <summary>
        /// The result is marshalled as a one-byte boolean. On false, every caller abandons that
        /// mode.
        /// </summary>
        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool rosu_pp_convert(IntPtr map, byte mode, uint mods);

        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern double rosu_pp_get_stars(IntPtr map, uint mods);

        /// <summary>
        /// Field order and Pack = 8 have to match the native struct, which puts the three doubles
        /// on eight-byte boundaries after the four-byte maxCombo. CalculateStarRatings stores one
        /// instance per mods value in the beatmap's PPSummaries cache.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct RosuPPSummary
        {
            public uint maxCombo;
            public double pp100;
            public double pp98;
            public double pp95;
        }

        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern void rosu_pp_get_pp_summary(IntPtr map, uint mods, out RosuPPSummary summary);

        /// <summary>
        /// The caller owns the returned handle and must release it through FreeDifficultyAttrs.
        /// </summary>
        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr rosu_pp_calc_difficulty_attrs(IntPtr map, uint mods, [MarshalAs(UnmanagedType.I1)] bool lazer);

        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern void rosu_pp_free_difficulty_attrs(IntPtr attrs);

        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern uint rosu_pp_attrs_max_combo(IntPtr attrs);

        [DllImport("rosu_pp.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern double rosu_pp_calc_pp_from_attrs(IntPtr attrs, uint mods, [MarshalAs(UnmanagedType.I1)] bool lazer,
            uint passed_objects, uint combo, uint n300, uint n100, uint n50, uint n_miss, uint n_katu, uint n_geki);

        internal override unsafe void CalculateStarRatings(Beatmap b)
        {
            // The file is read once and reused for every mode, but each mode still parses its own
            // map from these bytes.
            var bytes = b.GetFileBytes(b.Filename);
            for (int i = 0; i < b.StarRatings.Length; i++)
            {
                // The caches are replaced rather than merged, so a recalculation drops earlier
                // results, including those for modes skipped in this run.
                b.StarRatings[i] = new Dictionary<uint, double>();
                b.PPSummaries[i] = new Dictionary<uint, RosuPPSummary>();
            }

            var onlyMode = b.PlayMode;
            bool anyCalcSucceeded = false;

            for (int m = 0; m < b.StarRatings.Length; m++)
            {
                var mode = (PlayModes)m;
                // A beatmap whose own mode is Osu is converted into every mode index. Any other
                // beatmap is calculated only in its own mode, so a Taiko map fills only the Taiko
                // dictionaries and leaves the rest empty.
                if (onlyMode != PlayModes.Osu && mode != onlyMode) continue;

                IntPtr map = IntPtr.Zero;
                try
                {
                    // Because this check sits inside the try, the continue still passes through
                    // finally, and with map still zero nothing is freed.
                    if (bytes == null)
                    {
                        DebugStarRatingLog("Skipping map due to beatmapText == null");
                        continue;
                    }

                    // The array stays pinned only for the parse call, which keeps the garbage
                    // collector from moving it while native code reads the pointer.
                    fixed (byte* pBytes = bytes)
                    {
                        map = rosu_pp_parse(pBytes, bytes.Length);
                    }

                    // A failed parse, or the conversion below failing, just skips this mode. The
                    // loop index m doubles as the native mode byte, and the conversion uses no
                    // mods.
                    if (map == IntPtr.Zero) continue;

                    // Convert to the target mode
                    if (!rosu_pp_convert(map, (byte)m, 0)) continue;

                    DebugStarRatingLog($"Calculating stars for map in mode {mode}");
                    var relevantMods = GetRelevantMods(mode);
                    // Each mods value becomes a key in both caches, so a later lookup in
                    // GetPPSummary has to use the exact same combined bit value to hit.
                    foreach (var mod in relevantMods)
                    {
                        double stars = rosu_pp_get_stars(map, mod);
                        b.StarRatings[m][mod] = stars;

                        RosuPPSummary summary;
                        rosu_pp_get_pp_summary(map, mod, out summary);
                        b.PPSummaries[m][mod] = summary;

                        // Set by the first mods value that completes in any mode, so a single
                        // successful mode is enough to avoid the fallback.
                        anyCalcSucceeded = true;
                        DebugStarRatingLog($"Success: {stars} stars for mode {mode}, mods {mod}");
                    }
                }
                finally
                {
                    if (map != IntPtr.Zero)
                    {
                        rosu_pp_free(map);
                    }
                }
            }

            // Reached when the file could not be read, or when every mode failed to parse or
            // convert.
            if (!anyCalcSucceeded)
            {
                DebugStarRatingLog("Star rating calculation failed for all modes. Using fallback stars.");
                b.UseFallbackStars();
            }

            // Set even when fallback stars were used.
            b.StarsType = StarRatingType.Lazer;
        }

        /// <summary>
        /// Every failure path returns the zero-initialised res, so a null beatmap, an unreadable
        /// file or a failed conversion yields maxCombo 0 and every pp value 0.
        /// </summary>
        public static unsafe RosuPPSummary GetPPSummary(Beatmap b, PlayModes currentMode, Mods mods)
        {
            RosuPPSummary res = new RosuPPSummary();
            if (b == null) return res;
            
            uint m = (uint)mods;
            int mode = (int)currentMode;

            // 1. Check cache
            if (b.PPSummaries != null && mode >= 0 && mode < b.PPSummaries.Length && b.PPSummaries[mode] != null)
            {
                // The cache is used only when the mode index is inside the array and that mode's
                // dictionary exists. A mods value missing from GetRelevantMods always falls
                // through to a fresh parse.
                if (b.PPSummaries[mode].TryGetValue(m, out RosuPPSummary cached))
                {
                    return cached;
                }
            }

            // 2. Fallback to direct calculation
            var bytes = b.GetFileBytes(b.Filename);
            // Unlike CalculateStarRatings, this path also rejects an empty array.
            if (bytes == null || bytes.Length == 0) return res;

            IntPtr map = IntPtr.Zero;
            try
            {
                fixed (byte* pBytes = bytes)
                {
                    map = rosu_pp_parse(pBytes, bytes.Length);
                }

                if (map == IntPtr.Zero) return res;

                // On this path the mods are applied during conversion as well as in the summary
                // query.
                if (!rosu_pp_convert(map, (byte)currentMode, (uint)mods))
                {
                    return res;
                }

                rosu_pp_get_pp_summary(map, (uint)mods, out res);
                return res;
            }
            finally
            {
                if (map != IntPtr.Zero)
                {
                    rosu_pp_free(map);
                }
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero when the file is missing, cannot be parsed, or cannot be converted.
        /// The map is freed in finally before the caller receives the attributes handle, so that
        /// handle is used on its own from then on.
        /// </summary>
        internal static unsafe IntPtr BuildDifficultyAttrs(Beatmap b, PlayModes mode, uint mods, bool lazerRules)
        {
            var bytes = b.GetFileBytes(b.Filename);
            if (bytes == null) return IntPtr.Zero;

            IntPtr map = IntPtr.Zero;
            try
            {
                fixed (byte* pBytes = bytes)
                {
                    map = rosu_pp_parse(pBytes, bytes.Length);
                }

                if (map == IntPtr.Zero) return IntPtr.Zero;

                if (!rosu_pp_convert(map, (byte)mode, mods))
                {
                    return IntPtr.Zero;
                }

                return rosu_pp_calc_difficulty_attrs(map, mods, lazerRules);
            }
            finally
            {
                if (map != IntPtr.Zero) rosu_pp_free(map);
            }
        }

        /// <summary>
        /// There is no zero check here, unlike in GetDifficultyAttrsMaxCombo, so the caller must
        /// pass a live handle.
        /// </summary>
        internal static uint GetMaxComboFromAttrs(IntPtr attrs)
        {
            return rosu_pp_attrs_max_combo(attrs);
        }

        /// <summary>
        /// Passes the handle straight to native code without a zero check. CalculatePPFromAttrs is
        /// the guarded form.
        /// </summary>
        internal static double CalcPPFromAttrs(IntPtr attrs, uint mods, bool lazerRules,
            uint totalHits, uint maxCombo, uint count300, uint count100, uint count50, uint countMiss, uint countKatu, uint countGeki)
        {
            return rosu_pp_calc_pp_from_attrs(attrs, mods, lazerRules, totalHits, maxCombo, count300, count100, count50, countMiss, countKatu, countGeki);
        }

        /// <summary>
        /// Accepting IntPtr.Zero lets CalculatePPForScore call this from finally even when building
        /// the attributes failed.
        /// </summary>
        internal static void FreeDifficultyAttrs(IntPtr attrs)
        {
            if (attrs != IntPtr.Zero)
                rosu_pp_free_difficulty_attrs(attrs);
        }

        public static uint GetDifficultyAttrsMaxCombo(IntPtr attrs)
        {
            if (attrs == IntPtr.Zero) return 0;
            return rosu_pp_attrs_max_combo(attrs);
        }

        /// <summary>
        /// Builds fresh attributes for the score's mode and mods, counts the passed objects, asks
        /// native code for pp, and always frees the attributes. Missing input, a failed build or
        /// zero passed objects all give 0.0.
        /// </summary>
        internal static double CalculatePPForScore(Beatmap beatmap, Score score, bool lazer = false)
        {
            if (beatmap == null || score == null)
                return 0.0;

            PlayModes mode = score.playMode;
            // A play mode outside the enum falls back to the beatmap's AppropriateMode.
            if (!Enum.IsDefined(typeof(PlayModes), mode))
                mode = beatmap.AppropriateMode;

            uint mods = (uint)score.enabledMods;
            IntPtr attrs = IntPtr.Zero;
            try
            {
                attrs = BuildDifficultyAttrs(beatmap, mode, mods, lazer);
                if (attrs == IntPtr.Zero) return 0.0;

                // A negative combo is clamped to zero before the unsigned cast.
                uint maxCombo = (uint)Math.Max(0, score.maxCombo);

                uint passed;
                // Mania also counts katu and geki judgements as passed objects. For example, 500
                // 300s, 20 100s, 5 50s and 3 misses give 528 in other modes; adding 40 katu and
                // 300 geki in mania gives 868.
                if (mode == PlayModes.OsuMania)
                {
                    passed = (uint)(score.count300 + score.count100 + score.count50 + score.countMiss + score.countKatu + score.countGeki);
                }
                else
                {
                    passed = (uint)(score.count300 + score.count100 + score.count50 + score.countMiss);
                }
                // A score with no judgements returns before native code sees zero passed objects.
                if (passed == 0) return 0.0;

                return CalcPPFromAttrs(attrs, mods, lazer, passed,
                    maxCombo, (uint)score.count300, (uint)score.count100, (uint)score.count50, (uint)score.countMiss, (uint)score.countKatu, (uint)score.countGeki);
            }
            finally
            {
                // This runs on every path, including the early returns above.
                FreeDifficultyAttrs(attrs);
            }
        }

        /// <summary>
        /// Uses the same native call as CalcPPFromAttrs, but returns 0.0 for a zero handle instead
        /// of passing it through.
        /// </summary>
        internal static double CalculatePPFromAttrs(IntPtr attrs, uint mods, bool lazer, uint passedObjects,
            uint combo, uint n300, uint n100, uint n50, uint nMiss, uint nKatu, uint nGeki)
        {
            if (attrs == IntPtr.Zero) return 0.0;
            return rosu_pp_calc_pp_from_attrs(attrs, mods, lazer, passedObjects, combo, n300, n100, n50, nMiss, nKatu, nGeki);
        }
    }
}
