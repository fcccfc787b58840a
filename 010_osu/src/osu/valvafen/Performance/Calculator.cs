/*
 * Calculator binds one beatmap and mod set and passes a Score's hit counts or accuracy to one of
 * two native entry points. Both instance methods record MaxCombo, and both return an empty
 * CalculateResult when the beatmap has no file path. CalculatorMath eases a current pp value
 * toward a target. Optionu32 carries an optional uint across the native boundary.
 */
using System;
using System.Runtime.InteropServices;
using osu.Helpers;
using osu_common;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;

namespace osu.valvafen.Performance
{
    public sealed class Calculator
    {
        /// <summary>
        /// This is set by whichever instance method last ran with a beatmap path, and it stays 0
        /// until then.
        /// </summary>
        public uint MaxCombo { get; private set; }
        private readonly Beatmap _beatmap;
        private readonly Mods _mods;

        [DllImport("refxpp", CallingConvention = CallingConvention.Cdecl)]
        private static extern CalculateResult calculate_score(
            string beatmapPath,
            uint mode,
            uint mods,
            uint maxCombo,
            double accuracy,
            uint missCount,
            Optionu32 passedObjects,
            bool lazer,
            uint score
        );


        [DllImport("refxpp", CallingConvention = CallingConvention.Cdecl)]
        private static extern CalculateResult calculate_score_full(
            string beatmapPath,
            uint mode,
            uint mods,
            uint combo,
            uint n300,
            uint n100,
            uint n50,
            uint ngeki,
            uint nkatu,
            uint nmiss,
            long score_id,
            [MarshalAs(UnmanagedType.LPStr)] string mapTitle,
            [MarshalAs(UnmanagedType.LPStr)] string mapArtist,
            [MarshalAs(UnmanagedType.LPStr)] string mapCreator
        );

        public Calculator(Beatmap beatmap, Mods mods)
        {
            _beatmap = beatmap;
            _mods = mods;
        }

        internal CalculateResult CalculatePerformance(Score score)
        {
            // Without a file path the method returns a default result without calling native code,
            // and MaxCombo is left unchanged.
            if (string.IsNullOrEmpty(_beatmap.FilenameFull))
            {
                return new CalculateResult();
            }

            MaxCombo = (uint)score.MaxCombo;
            // A score without a positive online id is sent as -1, so 0 becomes -1 while 12345
            // passes through.
            long onlineId = score.OnlineId > 0 ? score.OnlineId : -1L;

            return calculate_score_full(
                _beatmap.FilenameFull,
                (uint)score.PlayMode,
                (uint)_mods,
                MaxCombo,
                (uint)score.Count300,
                (uint)score.Count100,
                (uint)score.Count50,
                (uint)score.CountGeki,
                (uint)score.CountKatu,
                (uint)score.CountMiss,
                onlineId,
                _beatmap.Title ?? string.Empty,
                _beatmap.Artist ?? string.Empty,
                _beatmap.Creator ?? string.Empty
            );
        }

        internal CalculateResult CalculateScore(Score score, float accuracy)
        {
            if (string.IsNullOrEmpty(_beatmap.FilenameFull))
            {
                return new CalculateResult();
            }

            MaxCombo = (uint)score.MaxCombo;
            // TotalHits is always wrapped as a present value, so only CalculatePPAtAccuracy sends
            // an absent passedObjects.
            Optionu32 passed = Optionu32.FromNullable((uint?)score.TotalHits);

            return calculate_score(
                _beatmap.FilenameFull,
                (uint)score.PlayMode,
                (uint)_mods,
                MaxCombo,
                accuracy,
                (uint)score.CountMiss,
                passed,
                false,
                (uint)score.TotalScore
            );
        }

        internal static double CalculatePPAtAccuracy(string beatmapPath, uint mode, Mods mods, double accuracyPct)
        {
            if (string.IsNullOrEmpty(beatmapPath))
            {
                return 0.0;
            }

            uint modsFlags = (uint)mods;
            // The request uses a combo of 999999, zero misses, no passed-object count and zero
            // score. Only the pp field of the result is returned.
            CalculateResult result = calculate_score(
                beatmapPath,
                mode,
                modsFlags,
                999999u,
                accuracyPct,
                0,
                Optionu32.FromNullable(null),
                false,
                0
            );

            return result.pp;
        }
    }

    public class CalculatorMath
    {
        private double currentPP = 0.0;
        private double smoothedPP = 0.0;

        public double CurrentPP => currentPP;
        public double SmoothedPP => smoothedPP;

        public void SetCurrentPP(double pp) => this.currentPP = pp;
        public void SetSmoothedPP(double pp) => this.smoothedPP = pp;

        /// <summary>
        /// Each call moves currentPP one sixth of the gap toward smoothedPP, rounding every step to
        /// two decimals. For example, current 100 and smoothed 112 give a gap of 12 and a change of
        /// 2, so current becomes 102. Once the gap falls below 0.03, the rounded change is 0 and
        /// currentPP stops moving.
        /// </summary>
        public void ApplySmoothing()
        {
            double gap = Math.Round(smoothedPP - currentPP, 2);
            double change = Math.Round(gap / 6.0, 2);

            SetCurrentPP(Math.Round(currentPP + change, 2));
        }
    }

    [Serializable]
    public struct Optionu32
    {
        /// <summary>
        /// The sequential layout, a uint followed by a byte, is what the native call receives, so
        /// reordering or retyping these fields changes the marshalled data.
        /// </summary>
        private uint Value;
        private byte IsSome;

        public static Optionu32 FromNullable(uint? nullable)
        {
            Optionu32 option = new Optionu32();
            // A null input leaves the default of IsSome 0 and Value 0.
            if (!nullable.HasValue) return option;
            
            option.IsSome = 1;
            option.Value = nullable.Value;
            return option;
        }

        public uint? ToNullable()
        {
            // Any IsSome value other than 1 reads as no value.
            if (IsSome != 1) return null;
            return new uint?(Value);
        }
    }
}
