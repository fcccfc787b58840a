/*
 * Undoes and redoes a rotation of the editor's selection. At difficulty or timing level nothing is
 * stored, and the rotation is replayed through the compose screen's clockwise and anticlockwise
 * commands. The two levels use opposite directions for undo. At object level the inherited
 * scale-action backup and restore are used instead.
 */
using System;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects.Osu;
using osu_common;
using osu_common.Helpers;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectRotateAction : HitObjectScaleAction
    {
        internal HitObjectRotateAction(HitObjectRecord record, Modifier mod = 0) : base(record, mod)
        {
            Type = ActionType.Rotate;
        }

        /// <summary>
        /// Only object level keeps a snapshot through the base class; the other levels have nothing
        /// to save and report success.
        /// </summary>
        internal override bool SetBackupData()
        {
            return (HasModifier(Modifier.ObjectLevel)) ? base.SetBackupData() : true;
        }

        internal override bool HasChange
        {
            get
            {
                // Without a snapshot there is nothing to compare, so difficulty and timing
                // rotations always count as changes.
                return (HasModifier(Modifier.ObjectLevel)) ? base.HasChange : true;
            }
        }

        internal override void ChangeState(State undoState)
        {
            Editor e = ActiveManager.Editor;
            // Difficulty level is tested first, so it decides the direction if timing level is
            // also set.
            if (HasModifier(Modifier.DifficultyLevel))
            {
                switch (undoState)
                {
                    case State.Undo:
                        applyEditorChange(e.Compose.RotateSelectionAnticlockwise);
                        break;
                    case State.Redo:
                        applyEditorChange(e.Compose.RotateSelectionClockwise);
                        break;
                }
            }
            else if (HasModifier(Modifier.TimingLevel))
            {
                switch (undoState)
                {
                    case State.Undo:
                        applyEditorChange(e.Compose.RotateSelectionClockwise);
                        break;
                    case State.Redo:
                        applyEditorChange(e.Compose.RotateSelectionAnticlockwise);
                        break;
                }
            }
            else if (HasModifier(Modifier.ObjectLevel))
                base.ChangeState(undoState);
        }
    }
}
