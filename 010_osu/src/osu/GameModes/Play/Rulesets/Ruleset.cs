/*
 * The rules of the play mode that runs. Instance is the running ruleset, and MousePosition its cursor on
 * the 512x384 gamefield.
 */
using Microsoft.Xna.Framework;

namespace osu.GameModes.Play.Rulesets
{
    public abstract partial class Ruleset
    {
        internal static Ruleset Instance;

        internal Vector2 MousePosition;
    }
}
