/*
 * How the fruits mode judges: no click hits a fruit; each fruit is judged as it reaches the catcher's line,
 * caught when the catcher stands under it then. A fruit too far from the next for the dashing catcher needs
 * a hyper dash.
 */
using System;
using System.Collections.Generic;
using osu.Audio;
using osu.GameModes.Play.Rulesets.Catch;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Fruits;

namespace osu.GameplayElements
{
    public partial class HitObjectManagerFruits
    {
        internal readonly Catcher Catcher = new Catcher();

        internal override void Update()
        {
            Catcher.Update(spriteManager);
            int time = AudioEngine.Time;
            foreach (HitObject h in hitObjects)
            {
                if (h.StartTime > time)
                    break;
                if (h.IsHit)
                    continue;
                HitCircleFruits f = (HitCircleFruits)h;
                f.ValidHit = Catcher.Catches(f.Position.X);
                Hit(f);
            }
            base.Update();
        }

        /// <summary>
        /// Works out for each fruit and droplet whether the dashing catcher, as wide as catcherWidth, can get
        /// from it to the next in time (tiny droplets and bananas are not aimed for).
        /// </summary>
        internal void InitializeHyperDash(float catcherWidth)
        {
            List<HitObject> aimed = hitObjects.FindAll(h => !(h is HitCircleFruitsTickTiny || h is HitCircleFruitsSpin));
            for (int i = 0; i < aimed.Count - 1; i++)
            {
                HitCircleFruits current = (HitCircleFruits)aimed[i];
                HitCircleFruits next = (HitCircleFruits)aimed[i + 1];
                float move = Math.Max(0, Math.Abs(next.Position.X - current.Position.X) - catcherWidth);
                current.DistanceToHyperDash = (next.StartTime - current.StartTime) * Catcher.Speed * 2 - move;
                current.HyperDashTarget = current.DistanceToHyperDash < 0 ? next : null;
            }
        }

        internal override HitObject FindCircleAt(float x, float y, bool unjudgedOnly)
        {
            return null;
        }
    }
}
