/*
 * Taiko skin placement choices, numbered 1 to 3, so the zero default matches none of them.
 */
namespace osu.GameModes.Play.Rulesets.Taiko
{
    public enum TaikoSkinPlacement { BasedOnSkinStyle = 1, AlwaysOld, AlwaysNew }
}
