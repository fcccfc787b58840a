/*
 * Turns a spinner's time span into a stream of bonus fruits at random x positions along y = 0.
 * They are spaced evenly at an interval of at most 100 ms.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameModes.Play.Rulesets;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Scoring;

namespace osu.GameplayElements.HitObjects.Fruits
{
    public class SpinnerFruits : Spinner
    {
        internal List<HitCircleFruitsSpin> Fruits = new List<HitCircleFruitsSpin>();

        internal SpinnerFruits(int startTime, int endTime, HitObjectSoundType soundType)
            : base(startTime, endTime, soundType)
        {
            bool newCombo = true;
            
            // Halves the span until the step is at most 100. For example, a span of 1500 becomes
            // 750, 375, 187.5 and then 93.75, which yields 17 fruits from start to end inclusive.
            float count = endTime - startTime;
            while (count > 100) count /= 2;

            int i = 0;
            for (float time = startTime; time <= endTime; time += count)
            {
                // Only the first fruit may get newCombo, and only if the spinner itself is
                // NewCombo. The fruit's index i is passed as its count.
                HitCircleFruitsSpin hitCircleFruit = new HitCircleFruitsSpin(new Vector2(HitFactoryFruits.random.Next(0, 512), 0f), (int)time, newCombo && NewCombo, this.SoundType, HitFactoryFruits.GetRandomFruit(), i);
                Fruits.Add(hitCircleFruit);
                newCombo = false;
                i++;
                // A zero or negative step would never advance time, so the loop stops after one
                // fruit.
                if (count <= 0) break;
            }
        }
    }
}
