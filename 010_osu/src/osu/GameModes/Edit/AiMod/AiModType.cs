/*
 * All is member zero, so an AiModType field left unset reads as All.
 */
namespace osu.GameModes.Edit.AiMod
{
    /// <summary>
    /// A list of defines all types a AiMod can be
    /// </summary>
    public enum AiModType
    {
        All,
        Compose,
        Design,
        Timing,
        Meta,
        Mapset,
        Custom
    }
}
