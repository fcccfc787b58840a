/*
 * Moves the beatmap preview time between two values. The first changed object holds the other
 * time, and each ChangeState swaps it with the current one, so one method serves both undo and
 * redo.
 */
using System;
using osu.GameplayElements.Events;
using osu.GameplayElements.Beatmaps;
using osu_common;
namespace osu.GameModes.Edit.Records.PreviewPoint.Actions
{
    internal sealed class PreviewPointMoveTimelineAction : PreviewPointAction
    {
        internal PreviewPointMoveTimelineAction(PreviewPointRecord record, Modifier mod) : base(record, mod)
        {
            Type = ActionType.PreviewPointMoveTimeline;
        }

        internal override bool SetBackupData()
        {
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                return (BeatmapManager.Current.PreviewTime != (int)changedObjects[0]);
            }
        }

        internal override void ChangeState(State undoState)
        {
            // Example: current 5000 and stored 3000 become current 3000 and stored 5000.
            int time = BeatmapManager.Current.PreviewTime;
            BeatmapManager.Current.PreviewTime = (int)changedObjects[0];
            changedObjects[0] = time;
        }
    }
}
