/*
 * What the difficulty calculators ask of a hit object manager: the mods its objects were loaded with,
 * loading with those mods rather than the ones the player picked, the play's mods, and the 300 window.
 */
using osu_common;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        internal Mods ActiveMods;

        /// <summary>
        /// The mods of the play, or of the replay, shown; elsewhere the ones the player picked.
        /// </summary>
        internal static Mods PlayMods => GameBase.Mode == OsuModes.Play && GameModes.Play.Player.currentScore != null ? GameModes.Play.Player.currentScore.enabledMods : Scoring.ModManager.ModStatus;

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
