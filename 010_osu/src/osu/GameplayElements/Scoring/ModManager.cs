/*
 * The mods chosen for the next play and what they do to its score: Easy, NoFail and HalfTime lower the
 * multiplier, HardRock, Hidden, DoubleTime and Flashlight raise it, and a play with Relax, Autopilot or
 * Autoplay earns no score and cannot be ranked.
 */
using System.Collections.Generic;
using osu_common;

namespace osu.GameplayElements.Scoring
{
    internal static partial class ModManager
    {
        internal static Mods ModStatus;

        internal static bool ModRelax2 => CheckActive(ModStatus, Mods.Relax2);

        internal static bool AllowRanking => !CheckActive(ModStatus, Mods.Relax | Mods.Autopilot | Mods.Autoplay);

        /// <summary>
        /// Whether any of the mods in check is among the active ones.
        /// </summary>
        internal static bool CheckActive(Mods active, Mods check)
        {
            return (active & check) > 0;
        }

        internal static double ScoreMultiplier(Mods mods)
        {
            if (CheckActive(mods, Mods.Relax | Mods.Autopilot | Mods.Autoplay))
                return 0;
            double multiplier = 1;
            if (CheckActive(mods, Mods.Easy)) multiplier *= 0.5;
            if (CheckActive(mods, Mods.NoFail)) multiplier *= 0.5;
            if (CheckActive(mods, Mods.HalfTime)) multiplier *= 0.3;
            if (CheckActive(mods, Mods.SpunOut)) multiplier *= 0.9;
            if (CheckActive(mods, Mods.HardRock)) multiplier *= 1.06;
            if (CheckActive(mods, Mods.Hidden)) multiplier *= 1.06;
            if (CheckActive(mods, Mods.DoubleTime)) multiplier *= 1.12;
            if (CheckActive(mods, Mods.Flashlight)) multiplier *= 1.12;
            return multiplier;
        }

        /// <summary>
        /// The names of the mods, comma separated, or "None".
        /// </summary>
        internal static string Format(Mods mods)
        {
            List<string> names = new List<string>();
            foreach (Mods m in new[] { Mods.NoFail, Mods.Easy, Mods.Hidden, Mods.HardRock, Mods.SuddenDeath, Mods.DoubleTime, Mods.Relax, Mods.HalfTime, Mods.Flashlight, Mods.Autoplay, Mods.SpunOut, Mods.Autopilot, Mods.Perfect })
                if (CheckActive(mods, m))
                    names.Add(m.ToString());
            return names.Count == 0 ? @"None" : string.Join(@",", names);
        }

        /// <summary>
        /// The mods in their two-letter forms ("HDHR"); with withNone "None" stands for no mods, with spaced a space
        /// parts the mods.
        /// </summary>
        internal static string FormatShort(Mods mods, bool withNone, bool spaced)
        {
            List<string> names = new List<string>();
            foreach (KeyValuePair<Mods, string> m in shortNames)
                if (CheckActive(mods, m.Key))
                    names.Add(m.Value);
            return names.Count == 0 ? (withNone ? @"None" : string.Empty) : string.Join(spaced ? @" " : string.Empty, names);
        }

        private static readonly Dictionary<Mods, string> shortNames = new Dictionary<Mods, string>
        {
            { Mods.NoFail, @"NF" }, { Mods.Easy, @"EZ" }, { Mods.Hidden, @"HD" }, { Mods.HardRock, @"HR" }, { Mods.SuddenDeath, @"SD" },
            { Mods.DoubleTime, @"DT" }, { Mods.Relax, @"RX" }, { Mods.HalfTime, @"HT" }, { Mods.Flashlight, @"FL" }, { Mods.Autoplay, @"AT" },
            { Mods.SpunOut, @"SO" }, { Mods.Autopilot, @"AP" }, { Mods.Perfect, @"PF" }
        };

        internal static void Reset()
        {
            ModStatus = Mods.None;
        }
    }
}
