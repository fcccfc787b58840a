/*
 * Undoable action for a point inserted into a slider curve. It does not back up data per object.
 * Instead, replaceObjects supplies the added point and storeObject may supply an earlier curve
 * type. ChangeState removes the point on undo and reinserts it on redo. On each call it also swaps
 * the slider's curve type with the stored one, so the stored value alternates between the old and
 * new types.
 */
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using System.Collections.Generic;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectAddPointAction : HitObjectAction
    {
        private HitObjectRecord.SliderPointData addedPoint;
        private CurveTypes? curveType;

        internal HitObjectAddPointAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            Type = ActionType.AddPoint;
        }

        protected override bool usesActiveStorage
        {
            get { return false; }
        }

        protected override void storeObject(object obj)
        {
            // Only a CurveTypes value is kept; the nullable pattern matches a boxed CurveTypes,
            // and any other object is ignored.
            if (obj is CurveTypes?)
                curveType = (CurveTypes)obj;
        }

        protected override void replaceObjects(object obj)
        {
            if (obj is HitObjectRecord.SliderPointData)
            {
                addedPoint = (HitObjectRecord.SliderPointData)obj;
                // The slider's current curve type is captured along with the point, so the first
                // ChangeState swap has a value to trade.
                curveType = addedPoint.Slider.CurveType;
            }
        }

        internal override bool SetBackupData()
        {
            return true;
        }

        internal override void RemoveBackupData()
        {
            addedPoint = null;
            curveType = null;
            base.RemoveBackupData();
        }
        internal override bool HasChange
        {
            get { return addedPoint != null && addedPoint.HasValidData(false); }
        }

        internal override void ChangeState(State undoState)
        {
            SliderOsu slider = addedPoint.Slider;
            List<Microsoft.Xna.Framework.Vector2> list = slider.sliderCurvePoints;
            int index = addedPoint.SliderPointIndex;

            ActiveManager.Editor.Compose.RefreshSelection();

            switch (undoState)
            {
                case State.Undone:
                    list.RemoveAt(index);
                    break;
                case State.Redone:
                    // If the list has shrunk so that the saved index is past its end, the point is
                    // appended and the index is updated, so a later undo removes the right entry.
                    // For example, index 5 on a 3-point list appends at index 3.
                    if (list.Count > index)
                        list.Insert(index, addedPoint.Position);
                    else
                    {
                        addedPoint.SliderPointIndex = list.Count;
                        list.Add(addedPoint.Position);
                    }
                    break;
            }

            if (curveType.HasValue)
            {
                CurveTypes tempType = slider.CurveType;
                slider.CurveType = slider.CurveTypeSavable = curveType.Value;
                curveType = tempType;
            }

            // The length is cleared before ForceUpdate refreshes the slider from its edited
            // points.
            slider.sliderLength = 0;
            slider.ForceUpdate();
        }
    }
}
