/*
 * Converts a spinner into a single mania note stored in HitObjects: a hold from start to end, or a
 * tap when the spinner lasts under 100 ms. Flag 0x10000 places a hold in column 0 before anything
 * else is checked. With 8 columns, a spinner whose sound type has the bit valued 4 set and lasts
 * under 1000 ms goes to column 0. Otherwise its column is drawn from RandomStart up; other layouts
 * draw from column 0. getColumnNext moves the note off a column occupied in lastRow when flag 2
 * asks for it.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets.Bemani;
using osu_common;

namespace osu.GameplayElements.HitObjects.Bemani
{
    class SpinnerBemani : Spinner
    {
        internal List<HitCircleBemani> HitObjects;

        BemaniConvertType convertType;

        bool[] lastRow;

        int lastCount;

        internal SpinnerBemani(HitObjectManager hom, int startTime, int endTime, HitObjectSoundType soundType, BemaniConvertType convertType, bool[] lastRow)
            : base(hom, startTime, endTime, soundType)
        {
            this.lastRow = lastRow;

            for (int i = 0; i < lastRow.Length; i++)
                if (lastRow[i])
                    lastCount++;

            // When every column of the previous row is occupied, ForceNotStack is cleared; the
            // compound assignment also updates the parameter used by later checks.
            if (lastCount == ConfigMania.Column)
                this.convertType = convertType &= ~BemaniConvertType.ForceNotStack;
            else
                this.convertType = convertType;

            HitObjects = new List<HitCircleBemani>();

            if (((int)convertType & 0x10000) > 0)
            {
                HitObjects.Add(new HitCircleBemaniLong(hitObjectManager, 0, startTime, endTime, soundType));
                return;
            }

            if (endTime - startTime < 100)
            {
                if (ConfigMania.Column == 8)
                {
                    if (((int)soundType & 4) > 0 && endTime - startTime < 1000)
                        HitObjects.Add(new HitCircleBemani(hitObjectManager, 0, startTime, soundType));
                    else
                        HitObjects.Add(new HitCircleBemani(hitObjectManager, getColumnNext(ConfigMania.RandomStart), startTime, soundType));
                }
                else
                    HitObjects.Add(new HitCircleBemani(hitObjectManager, getColumnNext(0), startTime, soundType));
                return;
            }

            if (ConfigMania.Column == 8)
            {
                if (((int)soundType & 4) > 0 && endTime - startTime < 1000)
                    HitObjects.Add(new HitCircleBemaniLong(hitObjectManager, 0, startTime, endTime, soundType));
                else
                    HitObjects.Add(new HitCircleBemaniLong(hitObjectManager, getColumnNext(ConfigMania.RandomStart), startTime, endTime, soundType));
            }
            else
                HitObjects.Add(new HitCircleBemaniLong(hitObjectManager, getColumnNext(0), startTime, endTime, soundType));
        }

        int getColumnNext(int start)
        {
            int col = HitFactoryBemani.random.Next(start, ConfigMania.Column);

            // Redraws only when flag 2 is set and a free lastRow column exists from start upward,
            // so the loop can always end.
            if (((int)convertType & 2) > 0 && System.Array.IndexOf(lastRow, false, start, ConfigMania.Column - start) >= 0)
                while (lastRow[col])
                    col = HitFactoryBemani.random.Next(start, ConfigMania.Column);

            return col;
        }
    }
}
