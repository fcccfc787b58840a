/*
 * The beatmap settings and ratings that AiMod's checks read: letterboxing in breaks and the epilepsy
 * warning (from [General]), the star rating song selection shows for the beatmap's mode without mods
 * (the older rating where none has been worked out), and whether combo colours of the beatmap are set.
 */
using System.Collections.Generic;
using System.Linq;
using osu.Graphics.Skinning;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        public bool LetterboxInBreaks;
        public bool EpilepsyWarning;

        internal double StarDisplay
        {
            get
            {
                Dictionary<Mods, double> ratings = ModsToDifficultyStars(PlayMode);
                return ratings.TryGetValue(Mods.None, out double stars) && stars >= 0 ? stars : DifficultyEyupStars;
            }
        }

        internal bool CustomColours => SkinManager.BeatmapColours.Keys.Any(k => k.StartsWith(@"Combo"));
    }
}
