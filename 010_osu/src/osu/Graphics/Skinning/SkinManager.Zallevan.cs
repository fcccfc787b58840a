namespace osu.Graphics.Skinning
{
    internal static partial class SkinManager
    {
        /// <summary>
        /// Whether judgements take the newer layout: the default skin and skins of version 2 or later.
        /// </summary>
        internal static bool UseNewLayout => Current.IsDefault || Current.Version >= 2;
    }
}
