/*
 * Records moves of slider control points in the editor for undo and redo. storeObject collects
 * each distinct valid point and keeps the slider's saved curve type at the same index in a
 * parallel list. replaceObjects reduces the list to a single point and captures the curve type
 * only on its first call. On each ChangeState, every point moves to its stored position and the
 * position it left is stored. A red point's twin moves with it, and moving the first point moves
 * the whole slider. The curve type is exchanged the same way, so each call flips between the
 * before and after states.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Input;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameplayElements;
using System;
using osu_common.Helpers;
using osu.GameModes.Edit.Components;
using osu.GameModes.Edit.Forms;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    class HitObjectMovePointAction : HitObjectAction
    {
        /// <summary>
        /// The first replaceObjects call clears this, so later replacements keep the curve type
        /// captured first.
        /// </summary>
        private bool allowCurveTypeUpdates;
        private List<HitObjectRecord.SliderPointData> pointData;
        private List<CurveTypes> curveTypeData;

        internal HitObjectMovePointAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            //on by default, turned off once the curve type data has been replaced.
            allowCurveTypeUpdates = true;

            pointData = new List<HitObjectRecord.SliderPointData>();
            curveTypeData = new List<CurveTypes>();

            Type = ActionType.HitObject_MovePoint;
        }

        protected override bool usesActiveStorage
        {
            get { return false; } //should always store everything
        }

        protected override void storeObject(object obj)
        {
            HitObjectRecord.SliderPointData data = obj as HitObjectRecord.SliderPointData;

            // Null, invalid or already-stored points are skipped, so each point enters pointData
            // once and curveTypeData stays the same length.
            if (data == null || !data.HasValidData() || pointData.Contains(data))
                return; //fail

            pointData.Add(data);
            // The curve type goes in at the same index as its point, keeping the two lists
            // parallel.
            curveTypeData.Add(data.Slider.CurveTypeSavable);
        }

        protected override void replaceObjects(object obj)
        {
            HitObjectRecord.SliderPointData data = obj as HitObjectRecord.SliderPointData;

            if (data == null || !data.HasValidData())
                return; //fail

            //clear old data
            pointData.Clear();
            pointData.Add(data);

            if (allowCurveTypeUpdates)
            {
                // Only the first replacement resets the curve types, so after it both lists hold
                // exactly one entry.
                curveTypeData.Clear();
                curveTypeData.Add(data.Slider.CurveTypeSavable);

                allowCurveTypeUpdates = false; //done
            }
        }

        internal override bool SetBackupData()
        {
            return true;
        }

        internal override void RemoveBackupData()
        {
            removeList.Add(pointData);
            removeList.Add(curveTypeData);

            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                // Every stored point is counted, valid or not, so dataIndex stays aligned with
                // curveTypeData.
                int dataIndex = 0;
                foreach (HitObjectRecord.SliderPointData data in pointData)
                {
                    if (data.HasValidData())
                    {
                        // A change is any valid point whose stored position differs from its live
                        // control point, or whose slider's live curve type differs from the stored
                        // one.
                        if (data.Position != data.Slider.sliderCurvePoints[data.SliderPointIndex] ||
                            data.Slider.CurveType != curveTypeData[dataIndex]) //if any data changed
                        {
                            return true;
                        }
                    }

                    ++dataIndex;
                }
                return false;
            }
        }

        internal override void ChangeState(State undoState)
        {
            int index = 0;
            foreach (HitObjectRecord.SliderPointData data in pointData)
            {
                SliderOsu slider = data.Slider;
                List<Vector2> controlPoints = slider.sliderCurvePoints;

                int pIndex = data.SliderPointIndex;

                Vector2 pointOriginalPosition = controlPoints[pIndex];

                float xDiff = pointOriginalPosition.X - data.Position.X;
                float yDiff = pointOriginalPosition.Y - data.Position.Y;

                Vector2 difference = new Vector2(xDiff, yDiff);

                // The subtraction cancels out, so newPosition equals the stored position. With
                // live (100,50) and stored (80,60), difference is (20,-10) and newPosition is
                // (80,60).
                Vector2 newPosition = pointOriginalPosition - difference;

                //the twin of a red point still matches it only before the point moves.
                bool isRed = data.IsRed;

                //move point
                controlPoints[pIndex] = newPosition;

                //move linked inheritedPoint.
                if(isRed)
                {
                    // A red point is kept as two equal neighbouring entries. The twin is the
                    // previous entry if it still equals the old position; otherwise it is the next
                    // entry, which must then exist.
                    if (pIndex >= 1 && controlPoints[pIndex - 1] == pointOriginalPosition)
                        controlPoints[pIndex - 1] = newPosition;
                    else
                        controlPoints[pIndex + 1] = newPosition;
                }

                //update data
                data.Position = pointOriginalPosition;

                //move whole slider if first point is selected
                if(pIndex == 0)
                {
                    // The slider's position shifts by the same amount as the point, for example by
                    // (-20,10) when difference is (20,-10), and the start circle is moved to the
                    // slider's new position.
                    slider.Position -= difference;
                    slider.sliderStartCircle.ModifyPosition(slider.Position);
                }

                //change curve type
                CurveTypes old = slider.CurveType;
                // The stored curve type is applied to both CurveType and CurveTypeSavable, and the
                // live type takes its place in curveTypeData.
                slider.CurveTypeSavable = slider.CurveType = curveTypeData[index];
                curveTypeData[index] = old; //replace data

                slider.sliderLength = 0; //reset sliderLength so that it can be recalculated

                slider.UpdateCalculations(true);

                ++index;
            }
        }
    }
}
