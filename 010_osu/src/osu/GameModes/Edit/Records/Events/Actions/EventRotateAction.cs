/*
 * Undoes and redoes rotation edits on a storyboard event's sprite by saving its rotation and its
 * rotation transformations, using the scale-action base for storage.
 */
using System;
using osu_common;
using osu.Graphics.Sprites;
using osu.GameplayElements.Events;
using Microsoft.Xna.Framework;
using osu.Helpers;
using osu_common.Helpers;
namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventRotateAction : EventScaleActionBase
    {
        internal EventRotateAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Rotate;
        }
        internal override bool SetBackupData()
        {
            if (!hasNewData)
                throw new NotEnoughObjectsException(Strings.SelectAnObject);
            if (initializeStorage)
                Initialize();
            Event e = (Event)changedObjects[0];
            rotationValue = e.Sprite.Rotation;
            // Only rotation transformations are collected, and each is stored through
            // addScaleData.
            transformations = e.Sprite.Transformations.FindAll(t => t.Type == TransformationType.Rotation);
            transformations.ForEach(addScaleData);
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                return true;
            }
        }

        internal override void ChangeState(State undoState)
        {
            // The base class step runs first. Then the saved rotation is written back to the
            // sprite and the event is reselected.
            base.ChangeState(undoState);
            Event e = (Event)changedObjects[0];
            e.Sprite.Rotation = rotationValue;
            selectEvent(e);
        }
    }
}
