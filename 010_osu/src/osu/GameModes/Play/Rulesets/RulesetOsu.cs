/*
 * Sets up the standard ruleset: it sets the static mouse-button instant-release flag to false,
 * then runs base initialization, and supplies a standard hit factory and a combo counter tied to
 * the player.
 */
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics.Primitives;
using osu.GameplayElements.HitObjects;
using osu.GameModes.Play.Components;
using osu.Helpers;
using osu.Input;
using Slider = osu.GameplayElements.HitObjects.Slider;

namespace osu.GameModes.Play.Rulesets
{
    public class RulesetOsu : Ruleset
    {

        public RulesetOsu(Player player)
            : base(player)
        { }

        internal override void Initialize()
        {
            // The flag is static and shared, so each ruleset sets its own value; the taiko ruleset
            // sets it to true.
            InputManager.MouseButtonInstantRelease = false;
            
            base.Initialize();
        }

        internal override HitFactory CreateHitFactory()
        {
            return new HitFactoryOsu();
        }

        internal override ComboCounter CreateComboCounter()
        {
            return new ComboCounter(player);
        }
    }
}
