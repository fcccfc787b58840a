/*
 * Menu colour choices for kiai: three fixed presets and a Custom option.
 */
namespace osu.GameModes.Menus
{
    public enum VizKiaiColors { Blue, Gold, Custom, GaldaRexRed }
}
