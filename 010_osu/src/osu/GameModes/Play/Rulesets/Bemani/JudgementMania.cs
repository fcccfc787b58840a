/*
 * Holds five mutable static integers and no logic. The fields are not readonly, so any code in the
 * assembly may reassign them at run time.
 */
using Microsoft.Xna.Framework;
using osu.GameModes.Play.Components;
using osu.GameModes.Play.Rulesets.Bemani.GameRenderers;

namespace osu.GameModes.Play.Rulesets.Bemani
{
    internal static class JudgementMania
    {
        internal static int ScoreMax = 500_000;
        internal static int Score300g = 320;
        internal static int ComboIntv = 100;
        internal static int ComboMulti = 100;
        internal static int ComboBonus = 384;
    }
}
