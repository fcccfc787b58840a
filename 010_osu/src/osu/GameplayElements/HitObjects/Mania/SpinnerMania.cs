/*
 * Turns a spinner into mania notes. After construction, GenerateHitObjects places a note, either a
 * tap or a hold, into HitObjects. Its column is drawn from the mania hit factory's shared Random,
 * so each draw advances that sequence. When ForceNotStack is set, the columns marked in lastRow
 * steer the draw toward columns left free. The spinner itself takes no input.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameModes.Play.Rulesets;

namespace osu.GameplayElements.HitObjects.Mania
{
    internal sealed class SpinnerMania : Spinner
    {
        /// <summary>
        /// Stays empty until GenerateHitObjects runs, and each call of it adds exactly one note.
        /// </summary>
        internal List<HitCircleMania> HitObjects;

        /// <summary>
        /// Indexed by column; getColumnNext avoids the columns flagged true here while
        /// ForceNotStack is set.
        /// </summary>
        private readonly bool[] lastRow;
        private int lastCount;
        private ManiaConvertType convertType;

        internal SpinnerMania(HitObjectManager hom, int startTime, int endTime, HitObjectSoundType soundType, ManiaConvertType convertType, bool[] lastRow)
            : base(hom, startTime, endTime, soundType)
        {
            this.lastRow = lastRow;

            for (int i = 0; i < lastRow.Length; i++)
                if (lastRow[i]) lastCount++;

            this.convertType = convertType;

            // When every column is flagged in lastRow, no free column exists, so the no-stacking
            // rule is dropped.
            if (lastCount == hitObjectManager.ManiaStage.Columns.Count)
                this.convertType &= ~ManiaConvertType.ForceNotStack;

            HitObjects = new List<HitCircleMania>();
        }

        internal void GenerateHitObjects()
        {
            if ((convertType & ManiaConvertType.KeepSingle) > 0)
                Add(0, StartTime, EndTime);
            else if (EndTime - StartTime < 100)
            {
                // With 8 columns, a Finish sound pins the note to column 0; otherwise the column
                // is drawn from RandomStart upward.
                if (hitObjectManager.ManiaStage.Columns.Count == 8)
                {
                    if (SoundType.IsType(HitObjectSoundType.Finish) && EndTime - StartTime < 1000)
                        Add(0, StartTime, StartTime);
                    else
                        Add(getColumnNext(hitObjectManager.ManiaStage.RandomStart), StartTime, StartTime);
                }
                else
                    Add(getColumnNext(0), StartTime, StartTime);
            }
            else
            {
                if (hitObjectManager.ManiaStage.Columns.Count == 8)
                {
                    if (SoundType.IsType(HitObjectSoundType.Finish) && EndTime - StartTime < 1000)
                        Add(0, StartTime, EndTime);
                    else
                        Add(getColumnNext(hitObjectManager.ManiaStage.RandomStart), StartTime, EndTime);
                }
                else
                    Add(getColumnNext(0), StartTime, EndTime);
            }
        }

        /// <summary>
        /// Equal times give a tap carrying the spinner's sound. Otherwise it is a hold that plays a
        /// Normal sound at its start and the spinner's sound and sample sets at its end.
        /// </summary>
        private void Add(int column, int startTime, int endTime)
        {
            if (startTime == endTime)
            {
                HitCircleMania h = new HitCircleMania(hitObjectManager, column, startTime, SoundType)
                {
                    SampleSet = SampleSet,
                    SampleSetAdditions = SampleSetAdditions,
                    CustomSampleSet = CustomSampleSet,
                    SampleVolume = SampleVolume,
                    Siblings = 1
                };

                HitObjects.Add(h);
            }
            else
            {
                HitCircleManiaLong h = new HitCircleManiaLong(hitObjectManager, column, startTime, endTime, HitObjectSoundType.Normal)
                {
                    SoundTypeStart = HitObjectSoundType.Normal,
                    SoundTypeEnd = SoundType,
                    SampleSet = SampleSet,
                    SampleSetAdditions = SampleSetAdditions,
                    SampleSetAtEnd = SampleSet,
                    SampleSetAdditionsAtEnd = SampleSetAdditions,
                    CustomSampleSet = CustomSampleSet,
                    SampleVolume = SampleVolume,
                    Siblings = 1,
                };

                HitObjects.Add(h);
            }
        }

        private int getColumnNext(int start)
        {
            Random r = (hitObjectManager.hitFactory as HitFactoryMania).random;
            // Random.Next excludes its upper bound, so the draw falls in start to Columns.Count -
            // 1.
            int column = r.Next(start, hitObjectManager.ManiaStage.Columns.Count);

            // Redraws only when some column at or after start is free in lastRow, so the loop has
            // a column it can land on. Example: with 4 columns, lastRow [T,F,T,T] and start 0, it
            // redraws until it gets 1.
            if ((convertType & ManiaConvertType.ForceNotStack) > 0 && Array.IndexOf(lastRow, false, start) >= 0)
            {
                while (lastRow[column])
                    column = r.Next(start, hitObjectManager.ManiaStage.Columns.Count);
            }

            return column;
        }

        /// <summary>
        /// Always reports Ignore, so the spinner never scores from input.
        /// </summary>
        internal override IncreaseScoreType UpdateInput(Vector2 currentMousePos)
        {
            return IncreaseScoreType.Ignore;
        }
    }
}
