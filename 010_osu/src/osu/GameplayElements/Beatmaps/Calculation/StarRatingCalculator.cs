/*
 * Base class for star rating calculators. Subclasses fill a beatmap's per-mode results, and the
 * shared GetRelevantMods chooses which mod bit combinations to precompute for each play mode. Each
 * list starts with 0 for no mods, adds mode-specific combinations built by OR-ing single flag
 * values, and then gets an hd copy of every entry. The calculator uses these values directly as
 * dictionary keys, so each one is a complete mods bitmask.
 */
using osu.Configuration;
using osu_common;
using System.Collections.Generic;
using osu.Helpers;

namespace osu.GameplayElements.Beatmaps.Calculation
{
    public abstract class StarRatingCalculator
    {
        /// <summary>
        /// Implementations write into the beatmap's StarRatings and PPSummaries. StarsCalcPool
        /// calls this from its worker threads.
        /// </summary>
        internal abstract void CalculateStarRatings(Beatmap b);

        internal static void DebugStarRatingLog(string msg)
        {
            if (ConfigManager.sShowStarRatingDebug)
            {
    
            }
        }

        /// <summary>
        /// Returns a new list on each call. Before the hd step, Osu has 18 entries, Taiko and
        /// CatchTheBeat 10, and OsuMania 30; AddHiddenVariants doubles these to 36, 20 and 60. Any
        /// other mode gets only the nomod entry, because the switch has no default and
        /// AddHiddenVariants is never reached.
        /// </summary>
        internal List<uint> GetRelevantMods(PlayModes mode)
        {
            // 预设所有必要的 Mod 组合 (HDHRDTFL)
            var relevantMods = new List<uint> { 0 }; // 0 = Nomod

            // Flags
            uint ez = 2;
            uint hd = 8;
            uint hr = 16;
            uint dt = 64;
            uint ht = 256;
            uint fl = 1024;

            // Mania specific
            uint k4 = 32768;
            uint k5 = 65536;
            uint k6 = 131072;
            uint k7 = 262144;
            uint k8 = 524288;
            uint k9 = 16777216;
            uint k1 = 67108864;
            uint k3 = 134217728;
            uint k2 = 268435456;

            // Combined keys are plain bitwise ORs, so hrdt is 16 | 64 = 80.
            uint hrdt = hr | dt;
            uint hrht = hr | ht;
            uint hrfl = hr | fl;
            uint hrdtfl = hr | dt | fl;
            uint hrhtfl = hr | ht | fl;
            uint dtfl = dt | fl;
            uint htfl = ht | fl;

            uint ezdt = ez | dt;
            uint ezht = ez | ht;
            uint ezfl = ez | fl;
            uint ezdtfl = ez | dt | fl;
            uint ezhtfl = ez | ht | fl;

            uint k1dt = k1 | dt;
            uint k1ht = k1 | ht;
            uint k2dt = k2 | dt;
            uint k2ht = k2 | ht;
            uint k3dt = k3 | dt;
            uint k3ht = k3 | ht;
            uint k4dt = k4 | dt;
            uint k4ht = k4 | ht;
            uint k5dt = k5 | dt;
            uint k5ht = k5 | ht;
            uint k6dt = k6 | dt;
            uint k6ht = k6 | ht;
            uint k7dt = k7 | dt;
            uint k7ht = k7 | ht;
            uint k8dt = k8 | dt;
            uint k8ht = k8 | ht;
            uint k9dt = k9 | dt;
            uint k9ht = k9 | ht;

            switch (mode)
            {
                case PlayModes.Osu:
                    relevantMods.AddRange(new[]
                    {
                        hr, fl, dt, ht,
                        hrdt, hrfl, hrht, dtfl, htfl, hrdtfl, hrhtfl,
                        ez, ezdt, ezht, ezfl, ezdtfl, ezhtfl
                    });
                    AddHiddenVariants(relevantMods, hd);
                    break;
                case PlayModes.Taiko:
                case PlayModes.CatchTheBeat:
                    relevantMods.AddRange(new[]
                    {
                        hr, dt, ht,
                        hrdt, hrfl, hrht,
                        ez, ezdt, ezht
                    });
                    AddHiddenVariants(relevantMods, hd);
                    break;
                // Mania adds no hr, ez or fl combinations. Each key flag is paired only with dt
                // and with ht.
                case PlayModes.OsuMania:
                    relevantMods.AddRange(new[]
                    {
                        dt, ht,
                        k1, k1dt, k1ht,
                        k2, k2dt, k2ht,
                        k3, k3dt, k3ht,
                        k4, k4dt, k4ht,
                        k5, k5dt, k5ht,
                        k6, k6dt, k6ht,
                        k7, k7dt, k7ht,
                        k8, k8dt, k8ht,
                        k9, k9dt, k9ht
                    });
                    AddHiddenVariants(relevantMods, hd);
                    break;
            }

            return relevantMods;
        }

        /// <summary>
        /// Only the entries present on entry are visited, so the added hd copies are never
        /// revisited. The Contains check skips values already in the list, so if hd alone were
        /// already present, 0 | 8 would not be added a second time.
        /// </summary>
        private static void AddHiddenVariants(List<uint> mods, uint hidden)
        {
            int count = mods.Count;
            for (int i = 0; i < count; i++)
            {
                uint withHidden = mods[i] | hidden;
                if (!mods.Contains(withHidden))
                    mods.Add(withHidden);
            }
        }
    }
}
