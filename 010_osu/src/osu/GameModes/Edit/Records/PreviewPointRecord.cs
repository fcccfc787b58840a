/*
 * The record of preview-time changes: builds the preview point's move action.
 */
using System;
using osu.GameModes.Edit.Records.PreviewPoint.Actions;

namespace osu.GameModes.Edit.Records
{
    public sealed class PreviewPointRecord : ChangeRecord
    {
        public PreviewPointRecord(ChangeManager manager)
        {
            InitializeRecord(ChangeType.PreviewPoint, manager);
        }

        internal override Action CreateAction(ActionType action, Modifier modifier)
        {
            switch (action)
            {
                case ActionType.Move:
                case ActionType.PreviewPointMoveTimeline:
                    return new PreviewPointMoveTimelineAction(this, modifier);
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
