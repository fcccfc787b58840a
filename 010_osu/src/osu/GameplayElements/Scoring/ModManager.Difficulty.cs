/*
 * The mods that change a star rating: the ones the difficulty calculators read.
 */
using osu_common;

namespace osu.GameplayElements.Scoring
{
    internal static partial class ModManager
    {
        internal const Mods ModsApplicableForDifficulty = Mods.Easy | Mods.HardRock | Mods.DoubleTime | Mods.HalfTime | Mods.Flashlight |
                                                          Mods.TouchDevice | Mods.Relax | Mods.Autopilot | Mods.KeyMod;
    }
}
