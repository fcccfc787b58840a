/*
 * A mod or a set of mods that a difficulty calculator rates separately (SingleMod, MultiMod).
 */
namespace osu.GameplayElements.Beatmaps
{
    public abstract class Mod
    {
    }
}
