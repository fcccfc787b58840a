/*
 * Stand-in for the rosu_pp native library, its managed half: stubs/rosu_pp/rosu_pp.c exports the
 * library's functions and hands each call to these methods. A map is the client's own Beatmap read from
 * the given bytes, its stars come from the managed difficulty calculators and its pp from PPCalculator.
 * Maps and difficulty attributes are handed out as ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Beatmaps.Calculation;
using osu.Helpers;
using osu_common;

namespace osu.Native.Bindings
{
    internal static class Rosu
    {
        private class Map
        {
            internal Beatmap Beatmap;
            internal PlayModes Mode;
        }

        private class Attributes
        {
            internal Beatmap Beatmap;
            internal PlayModes Mode;
            internal double Stars;
            internal uint MaxCombo;
        }

        private static readonly Dictionary<long, object> handles = new Dictionary<long, object>();
        private static long lastHandle;

        private static IntPtr add(object o)
        {
            lock (handles)
            {
                handles[++lastHandle] = o;
                return new IntPtr(lastHandle);
            }
        }

        private static T get<T>(IntPtr handle) where T : class
        {
            lock (handles)
                return handles.TryGetValue(handle.ToInt64(), out object o) ? o as T : null;
        }

        private static IntPtr Parse(IntPtr data, int len)
        {
            byte[] bytes = new byte[len];
            Marshal.Copy(data, bytes, 0, len);

            string folder = Path.Combine(Path.GetTempPath(), @"rosu_pp-" + Guid.NewGuid().ToString(@"N"));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, @"map.osu"), bytes);

            Beatmap beatmap = new Beatmap { ContainingFolder = folder, Filename = @"map.osu" };
            BeatmapManager.ProcessHeaders(beatmap);
            return add(new Map { Beatmap = beatmap, Mode = beatmap.PlayMode });
        }

        private static void Free(IntPtr handle)
        {
            Beatmap beatmap;
            lock (handles)
            {
                if (!handles.TryGetValue(handle.ToInt64(), out object o))
                    return;
                handles.Remove(handle.ToInt64());
                // The map's file stays while difficulty attributes made from it are still handed out.
                beatmap = (o as Map)?.Beatmap ?? ((Attributes)o).Beatmap;
                foreach (object other in handles.Values)
                    if (((other as Map)?.Beatmap ?? ((Attributes)other).Beatmap) == beatmap)
                        return;
            }

            Directory.Delete(beatmap.ContainingFolder, true);
        }

        /// <summary>
        /// Only a standard map converts to the other modes.
        /// </summary>
        private static bool Convert(IntPtr handle, byte mode, uint mods)
        {
            Map map = get<Map>(handle);
            if (map == null || (map.Beatmap.PlayMode != PlayModes.Osu && (PlayModes)mode != map.Beatmap.PlayMode))
                return false;
            map.Mode = (PlayModes)mode;
            return true;
        }

        private static double GetStars(IntPtr handle, uint mods)
        {
            Map map = get<Map>(handle);
            using (var calculator = map.Beatmap.CreateDifficultyCalculator(map.Mode))
                return calculator.GetDifficulty((Mods)mods, null, null);
        }

        private static void GetPPSummary(IntPtr handle, uint mods, IntPtr summary)
        {
            IntPtr attributes = CalcDifficultyAttrs(handle, mods, false);
            Attributes a = get<Attributes>(attributes);
            uint objects = (uint)a.Beatmap.ObjectCount;

            // 100% is every object a 300; at 98% and 95% the rest of the accuracy is lost to 100s.
            Marshal.StructureToPtr(new RosuStarRatingCalculator.RosuPPSummary
            {
                maxCombo = a.MaxCombo,
                pp100 = CalcPPFromAttrs(attributes, mods, false, objects, a.MaxCombo, objects, 0, 0, 0, 0, 0),
                pp98 = CalcPPFromAttrs(attributes, mods, false, objects, a.MaxCombo, objects - hundredsFor(objects, 0.98), hundredsFor(objects, 0.98), 0, 0, 0, 0),
                pp95 = CalcPPFromAttrs(attributes, mods, false, objects, a.MaxCombo, objects - hundredsFor(objects, 0.95), hundredsFor(objects, 0.95), 0, 0, 0, 0)
            }, summary, false);
            Free(attributes);
        }

        private static uint hundredsFor(uint objects, double accuracy) => Math.Min(objects, (uint)Math.Round(objects * (1 - accuracy) * 1.5));

        private static IntPtr CalcDifficultyAttrs(IntPtr handle, uint mods, bool lazer)
        {
            Map map = get<Map>(handle);
            return add(new Attributes
            {
                Beatmap = map.Beatmap,
                Mode = map.Mode,
                Stars = GetStars(handle, mods),
                MaxCombo = (uint)map.Beatmap.ObjectCount
            });
        }

        private static uint AttrsMaxCombo(IntPtr handle) => get<Attributes>(handle)?.MaxCombo ?? 0;

        private static double CalcPPFromAttrs(IntPtr handle, uint mods, bool lazer, uint passed, uint combo,
            uint n300, uint n100, uint n50, uint nMiss, uint nKatu, uint nGeki)
        {
            Attributes a = get<Attributes>(handle);
            if (a == null || a.Stars <= 0)
                return 0;

            double total = n300 + n100 + n50 + nMiss + nKatu + nGeki;
            if (total == 0)
                return 0;

            // Mania counts its perfects (geki) with the 300s and its 200s (katu) between 300 and 100.
            double accuracy = a.Mode == PlayModes.OsuMania
                ? (300.0 * (n300 + nGeki) + 200.0 * nKatu + 100.0 * n100 + 50.0 * n50) / (300 * total) * 100
                : (300.0 * n300 + 100.0 * n100 + 50.0 * n50) / (300 * total) * 100;

            return PPCalculator.Calculate(a.Beatmap, (Mods)mods, accuracy, (int)combo, (int)(n300 + nGeki), (int)(n100 + nKatu), (int)n50, (int)nMiss);
        }
    }
}
