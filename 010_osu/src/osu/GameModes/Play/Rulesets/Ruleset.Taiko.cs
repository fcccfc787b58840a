/*
 * What a mode's ruleset may give the player beside its hit object manager: the hit factory that makes the
 * mode's objects (none: the manager's own) and the combo counter it draws (none: the player's own). HitObjectManager is the
 * player's manager under the name the rulesets use.
 */
using osu.GameModes.Play.Components;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Play.Rulesets
{
    public abstract partial class Ruleset
    {
        internal HitObjectManager HitObjectManager => player.hitObjectManager;

        internal virtual HitFactory CreateHitFactory()
        {
            return null;
        }

        internal virtual ComboCounter CreateComboCounter()
        {
            return new ComboCounter(player);
        }
    }
}
