/*
 * Mania version of the coloured score meter: it drops MissHpOnlyNoCombo events so they add no
 * meter entry, and passes every other score type to the base meter unchanged.
 */
using osu.GameplayElements.Scoring;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameModes.Play.Rulesets;
using osu.Graphics.Primitives;
using OpenTK.Graphics;
using osu_common.Helpers;
using osu.Graphics.Sprites;
using osu.Framework;
using osu_common;
using osu.Audio;
using Microsoft.Xna.Framework;


namespace osu.GameModes.Play.Components
{
    internal sealed class ScoreMeterColourMania : ScoreMeterColour
    {
        internal ScoreMeterColourMania(Game game, HitObjectManager hitObjectManager)
            : base(game, hitObjectManager)
        {
        }

        internal override void AddMeter(IncreaseScoreType score)
        {
            // Returning before the base call keeps these HP-only misses off the meter.
            if (score == IncreaseScoreType.MissHpOnlyNoCombo) return;

            base.AddMeter(score);
        }

    }

}
