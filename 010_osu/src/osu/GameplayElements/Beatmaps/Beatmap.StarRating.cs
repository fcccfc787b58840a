/*
 * The star ratings the difficulty jobs work out for a beatmap, per mode and mods (-1 where the
 * calculation failed), and the older rating from its settings and object density. The star-rating
 * calculators fill StarRatings and PPSummaries, per mode (its number) and mods (their bits).
 */
using System.Collections.Generic;
using System.IO;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps.Calculation;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        internal readonly Dictionary<Mods, double> ModsToOsuDifficultyStars = new Dictionary<Mods, double>();
        internal readonly Dictionary<Mods, double> ModsToTaikoDifficultyStars = new Dictionary<Mods, double>();
        internal readonly Dictionary<Mods, double> ModsToCatchDifficultyStars = new Dictionary<Mods, double>();
        internal readonly Dictionary<Mods, double> ModsToManiaDifficultyStars = new Dictionary<Mods, double>();

        internal readonly Dictionary<uint, double>[] StarRatings = new Dictionary<uint, double>[4];
        internal readonly Dictionary<uint, RosuStarRatingCalculator.RosuPPSummary>[] PPSummaries = new Dictionary<uint, RosuStarRatingCalculator.RosuPPSummary>[4];
        internal StarRatingType StarsType;

        /// <summary>
        /// The mode the map is played and rated in: its own, or for a standard map (which converts) the one the player picked.
        /// </summary>
        internal PlayModes AppropriateMode => PlayMode == PlayModes.Osu ? Player.Mode : PlayMode;

        /// <summary>
        /// The star ratings the difficulty jobs work out in a mode, by mods.
        /// </summary>
        internal Dictionary<Mods, double> ModsToDifficultyStars(PlayModes mode) =>
            mode == PlayModes.Taiko ? ModsToTaikoDifficultyStars : mode == PlayModes.CatchTheBeat ? ModsToCatchDifficultyStars
            : mode == PlayModes.OsuMania ? ModsToManiaDifficultyStars : ModsToOsuDifficultyStars;

        /// <summary>
        /// Beatmaps are read from their folders under Songs, never from an .osz2 container.
        /// </summary>
        internal bool InOszContainer => false;

        public double DifficultyEyupStars => DifficultyStarsRaw;

        /// <summary>
        /// The older rating of a mania map: it is worked out the same way in every mode.
        /// </summary>
        public double DifficultyBemaniStars => DifficultyStarsRaw;

        /// <summary>
        /// The file's bytes, or null when it cannot be read.
        /// </summary>
        internal byte[] GetFileBytes(string filename)
        {
            try
            {
                return File.ReadAllBytes(Path.Combine(ContainingFolder ?? string.Empty, filename));
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// When no calculator could rate the map: the older rating, for every mode, without mods.
        /// </summary>
        internal void UseFallbackStars()
        {
            for (int i = 0; i < StarRatings.Length; i++)
                StarRatings[i] = new Dictionary<uint, double> { { 0, DifficultyEyupStars } };
            StarsType = StarRatingType.Fallback;
        }

        public string DisplayTitleFull => Artist + " - " + Title + " (" + Creator + ") [" + Version + "]";

        /// <summary>
        /// Forgets the calculated star ratings, so that the next difficulty job works them out again.
        /// </summary>
        internal void InvalidateStarRating()
        {
            ModsToOsuDifficultyStars.Clear();
            ModsToTaikoDifficultyStars.Clear();
            ModsToCatchDifficultyStars.Clear();
            ModsToManiaDifficultyStars.Clear();
        }
    }
}
