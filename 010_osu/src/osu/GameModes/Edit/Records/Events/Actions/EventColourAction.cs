/*
 * Undoes and redoes colour edits on a storyboard event's sprite by saving its initial colour and
 * its colour transformations.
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
    internal sealed class EventColourAction : EventColourActionBase
    {
        internal EventColourAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventColourChange;
        }
        internal override bool SetBackupData()
        {
            if (!hasNewData)
                throw new NotEnoughObjectsException(Strings.SelectAnObject);
            if (initializeStorage)
                Initialize();
            Event e = (Event)changedObjects[0];
            colourValue = e.Sprite.InitialColour;
            // Only transformations of the colour type are collected, and each is stored through
            // addColourData.
            transformations = e.Sprite.Transformations.FindAll(t => t.Type == TransformationType.Colour);
            transformations.ForEach(addColourData);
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
            // The base class step runs first. Then the saved initial colour is written back and
            // the event is reselected in the editor.
            base.ChangeState(undoState);
            Event e = (Event)changedObjects[0];
            e.Sprite.InitialColour = colourValue;
            selectEvent(e);
        }
    }
}
