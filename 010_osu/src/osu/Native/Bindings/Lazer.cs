/*
 * Stand-in for the native difficulty library's bindings: the native code is not part of this project, so
 * a loaded beatmap is the client's own Beatmap read from the file, and its star ratings and strains come
 * from the client's managed calculators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Beatmaps.Difficulty;
using osu_common;

namespace osu.Native.Bindings
{
    internal static class LazerWrapper
    {
        internal static readonly Lazer Instance = new Lazer();
    }

    internal class Lazer
    {
        internal LazerBeatmap LoadDifficultyFromFile(FileInfo file)
        {
            Beatmap beatmap = new Beatmap { ContainingFolder = file.DirectoryName, Filename = file.Name };
            BeatmapManager.ProcessHeaders(beatmap);
            return new LazerBeatmap(beatmap);
        }

        internal double ComputeDifficulty(LazerBeatmap beatmap, int mode, uint mods)
        {
            using DifficultyCalculator calculator = beatmap.CreateCalculator(mode);
            return calculator.GetDifficulty((Mods)mods, null, null);
        }

        internal Dictionary<string, double[]> ComputeStrain(LazerBeatmap beatmap, int mode)
        {
            Dictionary<string, double[]> strains = new Dictionary<string, double[]>();
            using DifficultyCalculator calculator = beatmap.CreateCalculator(mode);
            calculator.GetDifficulty(Mods.None, null, strains);
            return strains;
        }
    }

    internal class LazerBeatmap : IDisposable
    {
        private readonly Beatmap beatmap;

        internal LazerBeatmap(Beatmap beatmap)
        {
            this.beatmap = beatmap;
        }

        internal DifficultyCalculator CreateCalculator(int mode) =>
            beatmap.CreateDifficultyCalculator((PlayModes)mode) ?? throw new NotSupportedException($"No difficulty calculator for {(PlayModes)mode}");

        public void Dispose()
        {
        }
    }
}
