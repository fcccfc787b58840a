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

        /// <summary>
        /// The editor's hit object managers that are not yet disposed, which the ranked-criteria checks read.
        /// </summary>
        internal static readonly System.Collections.Generic.List<HitObjectManager> Instances = new System.Collections.Generic.List<HitObjectManager>();

        internal int HitWindow300 { get => hitWindow300; set => hitWindow300 = value; }

        internal void LoadFile(Mods mods)
        {
            ActiveMods = mods;
            LoadFile();
            UpdateVariables(mods);
        }
    }
}
