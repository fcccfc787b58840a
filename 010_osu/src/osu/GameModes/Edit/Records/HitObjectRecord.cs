/*
 * The record of hit-object changes: builds the hit-object action for the action type pushed, and
 * carries a slider's curve point (slider, index, position) as one backup object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameModes.Edit.Records.HitObjects.Actions;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;

namespace osu.GameModes.Edit.Records
{
    public sealed class HitObjectRecord : ChangeRecord
    {
        internal sealed class SliderPointData
        {
            internal SliderOsu Slider;
            internal int SliderPointIndex;
            internal Vector2 Position;

            internal SliderPointData(SliderOsu slider, int sliderPointIndex, Vector2 position)
            {
                Slider = slider;
                SliderPointIndex = sliderPointIndex;
                Position = position;
            }

            internal SliderPointData(SliderOsu slider, int sliderPointIndex)
                : this(slider, sliderPointIndex, slider.sliderCurvePoints[sliderPointIndex])
            {
            }

            /// <summary>
            /// A red (sharp) point stands twice in a row in the curve points.
            /// </summary>
            internal bool IsRed
            {
                get
                {
                    var points = Slider.sliderCurvePoints;
                    return (SliderPointIndex + 1 < points.Count && points[SliderPointIndex + 1] == points[SliderPointIndex]) ||
                           (SliderPointIndex > 0 && SliderPointIndex < points.Count && points[SliderPointIndex - 1] == points[SliderPointIndex]);
                }
            }

            /// <summary>
            /// With existingPoint false the index may also stand one past the last point (a point to be added).
            /// </summary>
            internal bool HasValidData(bool existingPoint = true)
            {
                return Slider != null && Slider.sliderCurvePoints != null && SliderPointIndex >= 0 &&
                       SliderPointIndex < Slider.sliderCurvePoints.Count + (existingPoint ? 0 : 1);
            }
        }

        /// <summary>
        /// A copy of a slider's hit sounds, one per edge, kept apart from the slider's own list.
        /// </summary>
        internal sealed class SoundAdditionData
        {
            internal readonly List<HitObjectSoundType> SoundTypes;

            internal SoundAdditionData(List<HitObjectSoundType> soundTypes)
            {
                SoundTypes = new List<HitObjectSoundType>(soundTypes);
            }
        }

        public HitObjectRecord(ChangeManager manager)
        {
            InitializeRecord(ChangeType.HitObject, manager);
        }

        internal override Action CreateAction(ActionType action, Modifier modifier)
        {
            switch (action)
            {
                case ActionType.Add:
                case ActionType.Hitobject_Add:
                    return new HitObjectAddAction(this, modifier);
                case ActionType.Remove:
                case ActionType.HitObject_Remove:
                    return new HitObjectRemoveAction(this, modifier);
                case ActionType.Move:
                    return new HitObjectMoveGamefieldAction(this, modifier);
                case ActionType.Combo:
                    return new HitObjectChangeNewComboAction(this, modifier);
                case ActionType.HitObject_Reverse:
                    return new HitObjectReverseAction(this, modifier);
                case ActionType.Rotate:
                    return new HitObjectRotateAction(this, modifier);
                case ActionType.Hitobject_Scale:
                    return new HitObjectScaleAction(this, modifier);
                case ActionType.AddPoint:
                    return new HitObjectAddPointAction(this, modifier);
                case ActionType.HitObject_MovePoint:
                    return new HitObjectMovePointAction(this, modifier);
                case ActionType.HitObject_ChangeRepeat:
                    return new HitObjectChangeRepeatAction(this, modifier);
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
