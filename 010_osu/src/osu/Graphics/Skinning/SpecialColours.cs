/*
 * The colours of a mania stage's special pieces, by the names of the settings that can tint them all
 * (and make them see-through). The skin keeps no colour of its own for bar lines: they take the white
 * of the keys (KeyWhite).
 */
namespace osu.Graphics.Skinning
{
    internal sealed class SpecialColours
    {
        internal readonly string AllSetting;
        internal readonly string TransparencySetting;

        internal SpecialColours(string allSetting, string transparencySetting)
        {
            AllSetting = allSetting;
            TransparencySetting = transparencySetting;
        }

        internal string Barline => "KeyWhite";
    }
}
