/*
 * A slider of the fruits mode stands as the fruits it drops along its path: a fruit at its head, at each
 * repeat and at its end, a droplet at each tick, and tiny droplets at most 100 ms apart between them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects.Fruits
{
    public class SliderFruits : Slider
    {
        internal List<HitCircleFruits> Fruits = new List<HitCircleFruits>();

        internal SliderFruits(HitObjectManager hitObjectManager, Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, int comboOffset)
            : base(hitObjectManager, startPosition, startTime, newCombo, soundType, curveType, repeatCount, sliderLength, sliderPoints, soundTypes, comboOffset)
        {
            Fruits.Add(new HitCircleFruits(Position, StartTime, newCombo, edgeSound(0), HitFactoryFruits.GetRandomFruit()));

            int lastTime = StartTime;
            foreach (int time in sliderScoreTimingPoints)
            {
                float step = time - lastTime;
                while (step > 100)
                    step /= 2;
                for (float t = lastTime + step; t < time - step / 2; t += step)
                    Fruits.Add(new HitCircleFruitsTickTiny(PositionAtTime(t), (int)t, false, SoundType, null));

                int edge = sliderRepeatPoints.IndexOf(time) + 1;
                if (edge > 0 || time == EndTime)
                    Fruits.Add(new HitCircleFruits(PositionAtTime(time), time, false, edgeSound(edge > 0 ? edge : SegmentCount), HitFactoryFruits.GetRandomFruit()));
                else
                    Fruits.Add(new HitCircleFruitsTick(PositionAtTime(time), time, false, SoundType, null));
                lastTime = time;
            }
        }

        private HitObjectSoundType edgeSound(int edge)
        {
            return SoundTypeList != null && edge < SoundTypeList.Count ? SoundTypeList[edge] : SoundType;
        }
    }
}
