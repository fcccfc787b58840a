/*
 * The star ratings the difficulty jobs work out for a beatmap, per mode and mods (-1 where the
 * calculation failed), and the older rating from its settings and object density.
 */
using System.Collections.Generic;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        internal readonly Dictionary<Mods, double> ModsToOsuDifficultyStars = new Dictionary<Mods, double>();
        internal readonly Dictionary<Mods, double> ModsToTaikoDifficultyStars = new Dictionary<Mods, double>();
        internal readonly Dictionary<Mods, double> ModsToCatchDifficultyStars = new Dictionary<Mods, double>();

        /// <summary>
        /// Beatmaps are read from their folders under Songs, never from an .osz2 container.
        /// </summary>
        internal bool InOszContainer => false;

        public double DifficultyEyupStars => DifficultyStarsRaw;

        public string DisplayTitleFull => Artist + " - " + Title + " (" + Creator + ") [" + Version + "]";

        /// <summary>
        /// Forgets the calculated star ratings, so that the next difficulty job works them out again.
        /// </summary>
        internal void InvalidateStarRating()
        {
            ModsToOsuDifficultyStars.Clear();
            ModsToTaikoDifficultyStars.Clear();
            ModsToCatchDifficultyStars.Clear();
        }
    }
}
