/*
 * Makes mania notes in the stage's columns: a mania beatmap's x gives the column of each note and hold.
 * Another mode's objects are converted: a circle becomes a row of one note in the column under it
 * (8 columns leave the first, special, one out), a slider a hold, and a spinner a note or hold in a
 * random column not used by the row before (Random is seeded by the play's seed).
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameModes.Play;
using osu_common;

namespace osu.GameplayElements.HitObjects.Mania
{
    internal sealed class HitFactoryMania : HitFactory
    {
        internal readonly Random random = new Random(Player.Seed);

        private bool[] lastRow;

        internal HitFactoryMania(HitObjectManager hitObjectManager)
            : base(hitObjectManager)
        {
        }

        private bool isConvert => hitObjectManager.Beatmap.PlayMode != PlayModes.OsuMania;

        private int columnAt(Vector2 position)
        {
            return Math.Max(0, hitObjectManager.ManiaStage.ColumnAt(position, isConvert));
        }

        private void setLastRow(IEnumerable<HitCircleMania> notes)
        {
            lastRow = new bool[hitObjectManager.ManiaStage.Columns.Count];
            foreach (HitCircleMania note in notes)
                lastRow[(int)note.Column] = true;
        }

        internal override HitCircle CreateHitCircle(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset)
        {
            HitCircleMania note = new HitCircleMania(hitObjectManager, columnAt(startPosition), startTime, soundType);
            if (!isConvert)
                return note;
            HitCircleManiaRow row = new HitCircleManiaRow(startPosition, startTime, newCombo, soundType);
            row.HitObjects.Add(note);
            setLastRow(row.HitObjects);
            return row;
        }

        internal override HitObject CreateHold(Vector2 startPosition, int startTime, int endTime, HitObjectSoundType soundType)
        {
            return new HitCircleManiaLong(hitObjectManager, columnAt(startPosition), startTime, endTime, soundType);
        }

        internal override Slider CreateSlider(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, int comboOffset)
        {
            SliderMania slider = new SliderMania(hitObjectManager, columnAt(startPosition), startPosition, startTime, newCombo, soundType, curveType, repeatCount, sliderLength, sliderPoints, soundTypes, comboOffset);
            setLastRow(slider.HitObjects);
            return slider;
        }

        internal override Spinner CreateSpinner(int startTime, int endTime, HitObjectSoundType soundType)
        {
            SpinnerMania spinner = new SpinnerMania(hitObjectManager, startTime, endTime, soundType, ManiaConvertType.ForceNotStack, lastRow ?? new bool[hitObjectManager.ManiaStage.Columns.Count]);
            spinner.GenerateHitObjects();
            setLastRow(spinner.HitObjects);
            return spinner;
        }
    }
}
