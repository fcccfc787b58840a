/*
 * What the difficulty calculators ask of a hit object manager: the mods its objects were loaded with,
 * loading with those mods rather than the ones the player picked, and the 300 window.
 */
using osu_common;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        internal Mods ActiveMods;

        internal int HitWindow300 => hitWindow300;

        internal void LoadFile(Mods mods)
        {
            ActiveMods = mods;
            LoadFile();
            UpdateVariables(mods);
        }
    }
}
