namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        /// <summary>
        /// The full title in the beatmap's own script where it gives one, else in latin letters.
        /// </summary>
        public string DisplayTitleFullAuto => (ArtistUnicode.Length > 0 ? ArtistUnicode : Artist) + " - " + (TitleUnicode.Length > 0 ? TitleUnicode : Title) + " (" + Creator + ") [" + Version + "]";
    }
}
