/*
 * Converts a slider into mania notes collected in HitObjects, choosing columns either from the
 * slider's position or at random. The constructor picks one pattern from the repeat count, the
 * time per span, the beatmap's mania star rating and the convertType flags, then calls one Add*
 * helper that builds notes through Add. lastRow marks the columns occupied by the previous row,
 * and lastCount counts them. Helpers steer away from those columns when flag 2 of convertType is
 * set. Random columns come from HitFactoryBemani.random in the range RandomStart to Column minus
 * one.
 */
using System;
using System.Collections.Generic;

using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameModes.Play.Rulesets.Bemani;
using osu_common;

namespace osu.GameplayElements.HitObjects.Bemani
{
    class SliderBemani : SliderOsu
    {
        /// <summary>
        /// Receives every tap and hold this slider produces.
        /// </summary>
        internal List<HitCircleBemani> HitObjects;

        /// <summary>
        /// Working copy of the conversion flags; the constructor may set or clear ForceNotStack on
        /// it.
        /// </summary>
        BemaniConvertType convertType;

        /// <summary>
        /// Duration of one span, also used by SoundTypeAt to map a time to a span index.
        /// </summary>
        int deltaTime;

        bool[] lastRow;

        int lastCount;

        /// <summary>
        /// When true, Add turns about one tap in seventy into a HitCircleBemaniSpecial.
        /// </summary>
        bool useBomb;

        internal SliderBemani(HitObjectManager hom, Microsoft.Xna.Framework.Vector2 startPosition, int startTime, HitObjectSoundType soundType, int repeatCount, double sliderLength, List<Microsoft.Xna.Framework.Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, HitObjectManager hitObjectManager, BemaniConvertType cvtType, bool[] lastRow)
            : base(hom, startPosition, startTime, false, soundType, CurveTypes.Bezier, repeatCount, sliderLength, sliderPoints, soundTypes, hitObjectManager, 0)
        {
            HitObjects = new List<HitCircleBemani>();
            // EndTime must be set first because deltaTime is derived from it.
            EndTime = VirtualEndTime;
            convertType = cvtType;

            // Integer division; for example, a slider from 0 to 1200 with repeatCount 3 gives
            // spans of 400.
            deltaTime = (EndTime - StartTime) / repeatCount;
            int startColumn = ConfigMania.ColumnAt(startPosition, false);

            this.lastRow = lastRow;

            for (int i = 0; i < lastRow.Length; i++)
                if (lastRow[i])
                    lastCount++;

            // With flag 65536 or a single-column layout, the whole slider becomes one note in its
            // start column: a hold, or a tap if the duration is zero.
            if (((int)convertType & 65536) > 0 || ConfigMania.Column == 1)
            {
                Add(startColumn, StartTime, EndTime);
                return;
            }

            // For repeating sliders, deltaTime thresholds are tested in rising order and the first
            // match wins; for example, deltaTime 150 fails the 90 and 120 tests and becomes a
            // stair.
            if (repeatCount > 1)
            {
                if (deltaTime <= 90)
                {
                    // One note in a random free column spanning the whole slider.
                    AddRandomNote(1, StartTime, EndTime - StartTime);
                    return;
                }

                if (deltaTime <= 120)
                {
                    convertType |= BemaniConvertType.ForceNotStack;
                    AddNormal(StartTime, deltaTime, repeatCount);
                    return;
                }

                if (deltaTime <= 160)
                {
                    AddStair(StartTime, deltaTime, repeatCount);
                    return;
                }

                if (deltaTime <= 200 && BeatmapManager.Current.DifficultyBemaniStars > 3.0)
                {
                    // The interval is drawn from 1 up to Column minus 2, because the upper bound
                    // of Next is exclusive.
                    AddMultiNormal(StartTime, deltaTime, repeatCount, HitFactoryBemani.random.Next(1, ConfigMania.Column - 1));
                    return;
                }

                int drumRollLength = EndTime - StartTime;
                if (drumRollLength >= 4000)
                {
                    // Long rolls of 4000 ms or more become a chord of holds sized by
                    // NoteCalculation.
                    NoteCalculation(StartTime, drumRollLength, 1f, 1f, 0.77f);
                    return;
                }

                // For example, with 7 columns and RandomStart 0, a tile pattern needs repeatCount
                // below 6.
                if (deltaTime > 400 && drumRollLength < 4000 && repeatCount < ConfigMania.Column - 1 - ConfigMania.RandomStart)
                {
                    AddTileNote(repeatCount, startTime, deltaTime);
                    return;
                }

                AddLongAndNormal(StartTime, deltaTime, repeatCount);
                return;
            }

            // Short single-span sliders become taps; repeatCount 1 yields head and tail taps when
            // deltaTime is at least 80, and 0 yields a single tap.
            if (deltaTime <= 110)
            {
                // ForceNotStack is set only while at least one column of the previous row is free.
                if (lastCount < ConfigMania.Column)
                    convertType |= BemaniConvertType.ForceNotStack;
                else
                    convertType &= ~BemaniConvertType.ForceNotStack;

                AddNormal(StartTime, deltaTime, deltaTime >= 80 ? 1 : 0);
                return;
            }

            // Longer single-span sliders become a chord of holds; each star tier supplies its own
            // three thresholds, and flag 8 selects the first set of each pair.
            if (BeatmapManager.Current.DifficultyBemaniStars > 6.5)
            {
                if (((int)convertType & 8) > 0)
                    NoteCalculation(StartTime, EndTime - StartTime, 1f, 0.7f, 0.22f);
                else
                    NoteCalculation(StartTime, EndTime - StartTime, 0.97f, 0.64f, 0.15f);
            }
            else if (BeatmapManager.Current.DifficultyBemaniStars > 4.0)
            {
                if (((int)convertType & 8) > 0)
                    NoteCalculation(StartTime, EndTime - StartTime, 1f, 0.92f, 0.57f);
                else
                    NoteCalculation(StartTime, EndTime - StartTime, 1f, 0.82f, 0.44f);
            }
            else if (BeatmapManager.Current.DifficultyBemaniStars > 2.5)
            {
                if (((int)convertType & 8) > 0)
                    NoteCalculation(StartTime, EndTime - StartTime, 1f, 1f, 0.7f);
                else
                    NoteCalculation(StartTime, EndTime - StartTime, 1f, 0.92f, 0.63f);
            }
            else
            {
                if (((int)convertType & 8) > 0)
                    NoteCalculation(StartTime, EndTime - StartTime, 1f, 1f, 0.83f);
                else
                    NoteCalculation(StartTime, EndTime - StartTime, 1f, 1f, 0.73f);
            }
        }

        /// <summary>
        /// Raises the caller's thresholds to floors that depend on the column count, then draws the
        /// chord size from them. For example, 4 columns turn 0.97, 0.64, 0.15 into 1, 0.96, 0.7.
        /// Column counts other than 2 to 5 keep the caller's values. Here deltaTime is a duration
        /// parameter that hides the field.
        /// </summary>
        void NoteCalculation(int startTime, int deltaTime, float noteNeed4, float noteNeed3, float noteNeed2)
        {
            switch (ConfigMania.Column)
            {
                case 2:
                    noteNeed4 = 1f;
                    noteNeed3 = 1f;
                    noteNeed2 = 1f;
                    break;
                case 3:
                    noteNeed4 = 1f;
                    noteNeed3 = 1f;
                    noteNeed2 = Math.Max(noteNeed2, 0.9f);
                    break;
                case 4:
                    noteNeed4 = 1f;
                    noteNeed3 = Math.Max(noteNeed3, 0.96f);
                    noteNeed2 = Math.Max(noteNeed2, 0.7f);
                    break;
                case 5:
                    noteNeed4 = Math.Max(noteNeed4, 0.97f);
                    noteNeed3 = Math.Max(noteNeed3, 0.9f);
                    noteNeed2 = Math.Max(noteNeed2, 0.66f);
                    break;
            }

            // The thresholds are passed in the order noteNeed2, noteNeed3, noteNeed4, and the
            // result is used as the note count.
            AddRandomNote(HitFactoryBemani.GetRandomValue(noteNeed2, noteNeed3, noteNeed4, 1f, 1f), startTime, deltaTime);
        }

        /// <summary>
        /// Maps a time to the sound of the span it falls in. For example, StartTime 1000, deltaTime
        /// 400 and time 1850 give index 2; an index past the list end takes the last entry.
        /// </summary>
        HitObjectSoundType SoundTypeAt(int time)
        {
            if (unifiedSoundAddition)
                return SoundType;

            // A zero deltaTime maps every time to index 0 instead of dividing by zero.
            int soundType = deltaTime == 0 ? 0 : (time - StartTime) / deltaTime;

            if (soundType < SoundTypeList.Count)
                return SoundTypeList[soundType];

            return SoundTypeList[SoundTypeList.Count - 1];
        }

        /// <summary>
        /// Equal start and end times produce a tap; otherwise a hold whose start and end sounds
        /// come from SoundTypeAt. Siblings records how many notes share the chord.
        /// </summary>
        void Add(int column, int startTime, int endTime, int siblings = 1, bool soundEnd = true)
        {
            if (startTime == endTime)
            {
                // Next(70) returns 69 with a chance of one in seventy.
                HitCircleBemani normalCircle = !useBomb || HitFactoryBemani.randomSync.Next(70) != 69
                    ? new HitCircleBemani(hitObjectManager, column, startTime, SoundTypeAt(startTime))
                    : new HitCircleBemaniSpecial(hitObjectManager, column, startTime);
                normalCircle.Siblings = siblings;
                HitObjects.Add(normalCircle);
            }
            else
            {
                var longString = new HitCircleBemaniLong(hitObjectManager, column, startTime, endTime, SoundType);
                longString.SoundTypeStart = SoundTypeAt(startTime);
                longString.SoundTypeEnd = SoundTypeAt(endTime);
                longString.SoundAtEnd = soundEnd;
                longString.Siblings = siblings;

                HitObjects.Add(longString);
            }
        }

        /// <summary>
        /// Places min(noteCount, Column) holds in distinct columns, each starting one deltaTime
        /// after the previous and all ending at the same time. For example, start 0, deltaTime 500
        /// and noteCount 3 give holds 0–1500, 500–1500 and 1000–1500.
        /// </summary>
        void AddTileNote(int noteCount, int startTime, int deltaTime)
        {
            int time = startTime;
            int eTime = startTime + deltaTime * noteCount;
            int n = Math.Min(noteCount, ConfigMania.Column);
            bool[] columnFlag = new bool[ConfigMania.Column];
            int tempCol = ConfigMania.ColumnAt(Position, true);

            // The IndexOf test ensures some column in the random range was free in lastRow, so the
            // redraw loop can stop.
            if (((int)convertType & 2) > 0 && System.Array.IndexOf(lastRow, false, ConfigMania.RandomStart, ConfigMania.Column - ConfigMania.RandomStart) >= 0)
                while (lastRow[tempCol])
                    tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

            while (n > 0)
            {
                while (columnFlag[tempCol])
                    tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

                Add(tempCol, time, eTime, noteCount);
                columnFlag[tempCol] = true;

                time += deltaTime;
                n--;
            }
        }

        /// <summary>
        /// blankRow is the number of columns left after removing those used by the previous row. If
        /// it covers noteCount, every note avoids lastRow. Otherwise the free columns are filled
        /// first and the remainder may reuse lastRow columns, still each distinct. For example, 7
        /// columns, RandomStart 0 and lastCount 5 give blankRow 2, so a three-note chord puts one
        /// note on an occupied column.
        /// </summary>
        void AddRandomNote(int noteCount, int startTime, int deltaTime)
        {
            int blankRow = ConfigMania.Column - ConfigMania.RandomStart - lastCount;

            if (blankRow >= noteCount)
            {
                bool[] columnFlag = new bool[ConfigMania.Column];
                int tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

                for (int i = 0; i < noteCount; i++)
                {
                    while (columnFlag[tempCol] || lastRow[tempCol])
                        tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

                    Add(tempCol, startTime, startTime + deltaTime, noteCount);
                    columnFlag[tempCol] = true;
                }
            }
            else
            {
                int n = noteCount;
                bool[] columnFlag = new bool[ConfigMania.Column];
                int tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

                for (int i = 0; i < blankRow; i++)
                {
                    while (columnFlag[tempCol] || lastRow[tempCol])
                        tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

                    Add(tempCol, startTime, startTime + deltaTime, noteCount);
                    columnFlag[tempCol] = true;
                    n--;
                }

                // This pass checks only columnFlag, allowing columns that were occupied in the
                // previous row.
                for (int i = 0; i < n; i++)
                {
                    while (columnFlag[tempCol])
                        tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

                    Add(tempCol, startTime, startTime + deltaTime, noteCount);
                    columnFlag[tempCol] = true;
                }
            }
        }

        /// <summary>
        /// Emits repeatCount + 1 taps that move one column per step and reverse at RandomStart and
        /// Column minus one. For example, with 4 columns, RandomStart 0, a start at column 2 and an
        /// upward direction, the columns are 2, 3, 2, 1, 0, 1.
        /// </summary>
        void AddStair(int startTime, int deltaTime, int repeatCount)
        {
            int tempCol = ConfigMania.ColumnAt(Position, true);
            // The starting direction is random: upward when douken is true.
            bool douken = HitFactoryBemani.random.NextDouble() > 0.5;

            while (repeatCount >= 0)
            {
                repeatCount--;
                Add(tempCol, startTime, startTime);
                startTime += deltaTime;

                if (douken)
                {
                    if (tempCol >= ConfigMania.Column - 1)
                    {
                        douken = false;
                        tempCol--;
                    }
                    else
                        tempCol++;
                }
                else if (tempCol <= ConfigMania.RandomStart)
                {
                    douken = true;
                    tempCol++;
                }
                else
                    tempCol--;
            }
        }

        /// <summary>
        /// Emits repeatCount + 1 taps spaced deltaTime apart, each redrawn until it differs from
        /// the previous column, so no two consecutive taps stack.
        /// </summary>
        void AddNormal(int startTime, int deltaTime, int repeatCount)
        {
            int tempCol = ConfigMania.ColumnAt(Position, true);

            if (((int)convertType & 2) > 0 && System.Array.IndexOf(lastRow, false, ConfigMania.RandomStart, ConfigMania.Column - ConfigMania.RandomStart) >= 0)
                while (lastRow[tempCol])
                    tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

            int oldCol = tempCol;

            while (repeatCount >= 0)
            {
                Add(tempCol, startTime, startTime);
                while (tempCol == oldCol)
                    tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

                oldCol = tempCol;
                repeatCount--;
                startTime += deltaTime;
            }
        }

        /// <summary>
        /// Each step emits two simultaneous taps, the second offset by intv. For example, with 7
        /// columns, RandomStart 0, column 5 and intv 3, the sum 8 wraps to 8 − 7 − 0 + 1 = 2. The
        /// next pair starts in a random column.
        /// </summary>
        void AddMultiNormal(int startTime, int deltaTime, int repeatCount, int intv)
        {
            int tempCol = ConfigMania.ColumnAt(Position, true);

            while (repeatCount >= 0)
            {
                Add(tempCol, startTime, startTime, 2);
                tempCol += intv;

                if (tempCol >= ConfigMania.Column - ConfigMania.RandomStart)
                    tempCol = tempCol - ConfigMania.Column - ConfigMania.RandomStart + 1;

                tempCol += ConfigMania.RandomStart;
                Add(tempCol, startTime, startTime, 2);

                tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);
                repeatCount--;
                startTime += deltaTime;
            }
        }

        /// <summary>
        /// Lays one hold from startTime to the slider's EndTime, then adds n taps at each of
        /// repeatCount + 1 span boundaries. The taps at one boundary use distinct columns other
        /// than the hold's. n is drawn by star tier, is 0 at 2.5 stars or below, and is capped at
        /// Column minus one.
        /// </summary>
        void AddLongAndNormal(int startTime, int deltaTime, int repeatCount)
        {
            int longColumn = ConfigMania.ColumnAt(Position, true);

            if (((int)convertType & 2) > 0 && System.Array.IndexOf(lastRow, false, ConfigMania.RandomStart, ConfigMania.Column - ConfigMania.RandomStart) >= 0)
                while (lastRow[longColumn])
                    longColumn = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

            Add(longColumn, startTime, EndTime);

            bool[] columnFlag = new bool[ConfigMania.Column];
            int tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);
            int n = 1;

            if (BeatmapManager.Current.DifficultyBemaniStars > 6.5)
                n = HitFactoryBemani.GetRandomValue(0.37f, 1f, 1f, 1f, 1f);
            else if (BeatmapManager.Current.DifficultyBemaniStars > 4.0)
                n = HitFactoryBemani.GetRandomValue(ConfigMania.Column < 6 ? 0.88f : 0.55f, 1f, 1f, 1f, 1f);
            else if (BeatmapManager.Current.DifficultyBemaniStars > 2.5)
                n = HitFactoryBemani.GetRandomValue(ConfigMania.Column < 6 ? 1f : 0.76f, 1f, 1f, 1f, 1f);
            else
                n = 0;
            n = Math.Min(n, ConfigMania.Column - 1);

            // When the start sound's numeric value is 0 or 1, the taps at the slider head are
            // skipped and the hold starts alone.
            bool isWhite = (int)SoundTypeAt(startTime) <= 1;

            while (repeatCount >= 0)
            {
                if (!isWhite || startTime != StartTime)
                {
                    for (int i = 0; i < n; i++)
                    {
                        while (columnFlag[tempCol] || tempCol == longColumn)
                            tempCol = HitFactoryBemani.random.Next(ConfigMania.RandomStart, ConfigMania.Column);

                        // Siblings is n + 1 to count the hold that runs alongside the taps.
                        Add(tempCol, startTime, startTime, n + 1);
                        columnFlag[tempCol] = true;
                    }
                }

                startTime += deltaTime;
                // Column flags reset at every boundary, so columns may repeat across boundaries
                // but never within one.
                columnFlag = new bool[ConfigMania.Column];
                repeatCount--;
            }
        }
    }
}
