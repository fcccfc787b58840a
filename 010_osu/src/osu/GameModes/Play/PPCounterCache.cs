/*
 * Keeps a live performance-points estimate for the current play. Update rebuilds costly difficulty
 * attributes through RosuStarRatingCalculator only when the beatmap checksum, mods or play mode
 * change. After that, two gates skip work unless the hit count or a hash of the score fields has
 * moved. When the gates pass, it pushes a clamped snapshot to PPCounter.LivePP and, if attributes
 * exist, computes CurrentPP from them. All state is static and shared, and Reset frees the native
 * attribute handle and clears every gate.
 */
using System;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Beatmaps.Calculation;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;
using osu_common;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Play
{
    internal static class PPCounterCache
    {
        /// <summary>
        /// Starts at -1, which no sum of zero or more hits can equal, so the first call after
        /// startup or Reset passes the cheap gate.
        /// </summary>
        static int _lastTotalHits = -1;
        private static string _cachedChecksum;
        private static uint _cachedMods;
        private static PlayModes _cachedMode;
        /// <summary>
        /// Native handle owned here: it is freed before being replaced and in Reset, and
        /// IntPtr.Zero means no attributes, which skips the PP calculation.
        /// </summary>
        private static IntPtr _cachedAttrs = IntPtr.Zero;
        private static ushort _cachedMapMaxCombo;
        /// <summary>
        /// Passed to both BuildDifficultyAttrs and CalcPPFromAttrs, so the attributes and the PP
        /// use the same rule set.
        /// </summary>
        private const bool LazerRules = false;

        internal static void Update(Score s, HitObjectManager hitObjectManager)
        {
            if (s == null || BeatmapManager.Current == null || hitObjectManager == null)
                return;

            // -------- 1) Cache rosu difficulty attrs (expensive) --------
            uint mods = (uint)s.enabledMods;
            PlayModes mode = Player.Mode;

            // Any mismatch means the cached attributes belong to another map, mod set or mode and
            // must be rebuilt.
            bool contextChanged =
                !string.Equals(_cachedChecksum, BeatmapManager.Current.BeatmapChecksum, StringComparison.Ordinal) ||
                _cachedMods != mods ||
                _cachedMode != mode;


            // mania hit windows depend on miss window (ScoreV2), so use distribution for mania to update as hits land
            int hitDist = (mode == PlayModes.OsuMania)
                ? (s.count50 + s.count100 + s.count300 + s.countMiss + s.countKatu + s.countGeki)
                : s.totalHits;

            // cheap gate: don't recompute if nothing meaningful changed
            if (!contextChanged && _lastTotalHits == hitDist)
                return;

            // Stored before the signature check, so a later call with the same count returns at
            // the cheap gate even if the signature check below had returned.
            _lastTotalHits = hitDist;


            if (contextChanged)
            {
                _cachedChecksum = BeatmapManager.Current.BeatmapChecksum;
                _cachedMods = mods;
                _cachedMode = mode;

                // The old handle is freed and cleared before rebuilding, so a freed handle is
                // never kept in the field.
                RosuStarRatingCalculator.FreeDifficultyAttrs(_cachedAttrs);
                _cachedAttrs = IntPtr.Zero;

                // Build a converted diff for the current play mode using the current mods.
                _cachedAttrs = RosuStarRatingCalculator.BuildDifficultyAttrs(
                    BeatmapManager.Current,
                    mode,
                    mods,
                    lazerRules: LazerRules);

                // A zero handle from the build leaves the map max combo at 0 and skips the PP
                // calculation below.
                if (_cachedAttrs != IntPtr.Zero)
                {
                    // For converted modes, max combo changes, so derive it from the same attrs
                    _cachedMapMaxCombo = ClampToUShort((int)RosuStarRatingCalculator.GetMaxComboFromAttrs(_cachedAttrs));
                    PPCounter.LivePP.MapMaxCombo = _cachedMapMaxCombo;
                }
                else
                {
                    _cachedMapMaxCombo = 0;
                    PPCounter.LivePP.MapMaxCombo = 0;
                }
            }

            // -------- 2) Normalize key fields on the MAIN THREAD --------
            int passedObjects = hitObjectManager.currentHitObjectIndex + 1;
            // currentHitObjectIndex is zero-based, so index 9 gives 10 passed objects and index -1
            // gives 0; the result is then clamped to the object count.
            if (passedObjects < 0) passedObjects = 0;
            if (passedObjects > hitObjectManager.hitObjectsCount) passedObjects = hitObjectManager.hitObjectsCount;

            // Second, finer gate: a hash of every field the snapshot depends on, with accuracy
            // scaled so that 0.98765 adds 98765.
            int sig = MakeSignature(
                s.count300, s.count100, s.count50, s.countMiss, s.countKatu, s.countGeki,
                s.maxCombo, s.currentCombo,
                passedObjects,
                (int)mods,
                s.accuracy
            );

            // The beatmap checksum is compared as well, because the hash does not include the map.
            if (_lastSignature == sig && string.Equals(_lastSigChecksum, BeatmapManager.Current.BeatmapChecksum, StringComparison.Ordinal))
                return; // nothing changed, don't touch LivePP or request recalcs

            _lastSignature = sig;
            _lastSigChecksum = BeatmapManager.Current.BeatmapChecksum;

            // CurrentCombo is read from the ruleset's combo counter, not from the s.currentCombo
            // that went into the signature.
            PPCounter.LivePP.UpdateSnapshot(new PPCounter.PPSnapshot
            {
                Count300 = ClampToUShort(s.count300),
                Count100 = ClampToUShort(s.count100),
                Count50 = ClampToUShort(s.count50),
                CountMiss = ClampToUShort(s.countMiss),
                MaxCombo = ClampToUShort(s.maxCombo),
                CurrentCombo = ClampToUShort(Player.Instance.Ruleset.ComboCounter.hitCombo),
                Mods = mods,
                PassedObjects = passedObjects,
                Accuracy = s.accuracy,
                BeatmapChecksum = BeatmapManager.Current.BeatmapChecksum
            });

            // Immediate live update (since attrs are already cached)
            if (_cachedAttrs != IntPtr.Zero)
            {
                // Live update (cheap per-frame)
                uint c300 = (uint)Math.Max(0, s.count300);
                uint c100 = (uint)Math.Max(0, s.count100);
                uint c50 = (uint)Math.Max(0, s.count50);
                uint cmiss = (uint)Math.Max(0, s.countMiss);

                // Katu and geki are sent only for mania, and in other modes they stay 0 and add
                // nothing to totalHits.
                uint cKatu = 0, cGeki = 0;
                if (mode == PlayModes.OsuMania)
                {
                    cKatu = (uint)Math.Max(0, s.countKatu);
                    cGeki = (uint)Math.Max(0, s.countGeki);
                }

                // For example, 100 great, 5 good, 1 meh and 2 misses give 108 total hits.
                uint totalHits = c300 + c100 + c50 + cmiss + cKatu + cGeki;
                uint maxCombo = (uint)Math.Max(0, s.maxCombo);

                PPCounter.LivePP.CurrentPP = RosuStarRatingCalculator.CalcPPFromAttrs(
                    _cachedAttrs,
                    mods,
                    lazerRules: LazerRules,
                    totalHits: totalHits,
                    maxCombo: maxCombo,
                    count300: c300,
                    count100: c100,
                    count50: c50,
                    countMiss: cmiss,
                    countKatu: cKatu,
                    countGeki: cGeki
                );
            }
        }

        private static ushort ClampToUShort(int v)
        {
            // Keeps values in the snapshot's ushort range: -3 becomes 0 and 70000 becomes 65535.
            if (v <= 0) return 0;
            if (v >= ushort.MaxValue) return ushort.MaxValue;
            return (ushort)v;
        }


        /// <summary>
        /// A 17/31 multiply-add hash; unchecked lets it wrap on overflow instead of throwing.
        /// </summary>
        private static int MakeSignature(
            int c300, int c100, int c50, int cmiss, int cKatu, int cGeki,
            int maxCombo, int curCombo, int passedObjects, int mods, double accuracy)
        {
            unchecked
            {
                int h = 17;
                h = h * 31 + c300;
                h = h * 31 + c100;
                h = h * 31 + c50;
                h = h * 31 + cmiss;
                h = h * 31 + cKatu;
                h = h * 31 + cGeki;
                h = h * 31 + maxCombo;
                h = h * 31 + curCombo;
                h = h * 31 + passedObjects;
                h = h * 31 + mods;
                // add a little accuracy sensitivity
                int acc = (int)(accuracy * 100000);
                // The cast truncates, so accuracy changes smaller than 0.00001 leave the hash
                // unchanged.
                h = h * 31 + acc;
                return h;
            }
        }
        static int _lastSignature = 0;
        static string _lastSigChecksum = null;

        /// <summary>
        /// Returns every cached value to its startup state, so the next Update rebuilds attributes
        /// and passes both gates again, as long as the context differs from these defaults.
        /// </summary>
        internal static void Reset()
        {
            // Freed before the field is zeroed, so the native attributes are released and not just
            // forgotten.
            RosuStarRatingCalculator.FreeDifficultyAttrs(_cachedAttrs);
            _cachedAttrs = IntPtr.Zero;
            _cachedChecksum = null;
            _cachedMods = 0;
            _cachedMode = PlayModes.Osu;
            _cachedMapMaxCombo = 0;

            _lastTotalHits = -1;
            _lastSignature = 0;
            _lastSigChecksum = null;
        }

    }

}
