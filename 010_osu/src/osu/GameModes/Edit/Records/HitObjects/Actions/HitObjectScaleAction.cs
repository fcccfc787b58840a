/*
 * Scales hit objects reversibly by storing their state in flat lists. For each changed object, in
 * order, the backup records its base position; sliders also add their spatial length and all their
 * curve points. ChangeState walks changedObjects in that same order and swaps live values with the
 * stored ones, so each call undoes the one before. This only lines up while the order of the
 * objects and each slider's curve point count match the backup.
 */
using System;
using System.Collections.Generic;

using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Helpers;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    class HitObjectScaleAction : HitObjectAction
    {
        private List<Vector2> sliderPoints;
        private List<double> spatialData;

        public HitObjectScaleAction(HitObjectRecord record, Modifier mod = Modifier.None) : base(record,mod)
        {
            startPositions = new List<Vector2>();
            sliderPoints = new List<Vector2>();
            spatialData = new List<double>();

            Type = ActionType.Hitobject_Scale;
        }

        internal override bool SetBackupData()
        {
            // With no new data to record, the backup fails by throwing instead of returning false.
            if (!hasNewData)
                throw new NotEnoughObjectsException("Scale Action");

            // When storage is reinitialised, earlier captures are discarded before the lists are
            // refilled.
            if (initializeStorage)
            {
                startPositions = new List<Vector2>();
                sliderPoints = new List<Vector2>();
                spatialData = new List<double>();
            }

            // sliderPoints holds every slider's points end to end, so a slider's slice is found
            // only by counting the points of the sliders before it; spatialData has one entry per
            // slider.
            BackupData(delegate(HitObject h)
            {
                startPositions.Add(h.BasePosition);
                if (h is SliderOsu)
                {
                    SliderOsu slider = h as SliderOsu;
                    spatialData.Add(slider.sliderLength);
                    sliderPoints.AddRange(slider.sliderCurvePoints);
                }
            });

            return true;
        }

        internal override void RemoveBackupData()
        {
            // The three lists go to removeList before the base cleanup runs.
            removeList.Add(startPositions);
            removeList.Add(sliderPoints);
            removeList.Add(spatialData);

            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int selectionIndex = 0;
                int sliderIndex = 0;
                int curvePointOffset = 0;

                // selectionIndex counts every object and sliderIndex counts only sliders,
                // matching how startPositions and spatialData were filled.
                foreach (HitObject h in changedObjects)
                {
                    if (h is SliderOsu)
                    {
                        SliderOsu slider = h as SliderOsu;

                        if (!slider.sliderCurvePoints.CompareTo(sliderPoints.GetRange(curvePointOffset, slider.sliderCurvePoints.Count))) return true;
                        if (slider.sliderLength != spatialData[sliderIndex]) return true;

                        sliderIndex++;
                        curvePointOffset += slider.sliderCurvePoints.Count;
                    }
                    else
                    {
                        // Objects that are not sliders are compared by base position only.
                        if (h.BasePosition != startPositions[selectionIndex]) return true;
                    }

                    selectionIndex++;
                }

                return false;
            }
        }

        internal override void ChangeState(State undoState)
        {
            // i indexes startPositions per object, j walks the flat curve point list, and
            // sliderIndex indexes spatialData per slider.
            int i = 0;
            int j = 0;
            int k;
            int sliderIndex = 0;
            Vector2 position;

            foreach (HitObject h in changedObjects)
            {
                if (h is SliderOsu)
                {
                    SliderOsu s = h as SliderOsu;

                    // Each live point swaps with the stored point at the same flat position; with
                    // sliders of 3 and 4 points, the second slider uses stored entries 3 to 6.
                    for (k = 0; k < s.sliderCurvePoints.Count; k++)
                    {
                        position = s.sliderCurvePoints[k];
                        s.sliderCurvePoints[k] = sliderPoints[j];
                        sliderPoints[j] = position;

                        j++;
                    }

                    // The slider's current position is kept before it is overwritten, to be stored
                    // back at the end of the loop.
                    position = s.BasePosition;
                    s.sliderStartCircle.ModifyPosition(startPositions[i]);

                    s.Position = startPositions[i];

                    ListHelper.Swap(spatialData, sliderIndex, ref s.sliderLength);

                    // ForceUpdate runs only after the points, position and length have all been
                    // swapped.
                    s.ForceUpdate();

                    sliderIndex++;
                }
                else
                {
                    position = h.BasePosition;
                    h.ModifyPosition(startPositions[i]);
                }

                // Storing the replaced position lets the next call reverse this one.
                startPositions[i] = position;

                i++;
            }

            ActiveManager.hitObjectManager.Update();
        }

        void BackupHitObject(HitObject h)
        {
            startPositions.Add(h.BasePosition);
            if (h is SliderOsu)
            {
                SliderOsu slider = h as SliderOsu;
                spatialData.Add(slider.sliderLength);
                sliderPoints.AddRange(slider.sliderCurvePoints);
            }
        }
    }
}
