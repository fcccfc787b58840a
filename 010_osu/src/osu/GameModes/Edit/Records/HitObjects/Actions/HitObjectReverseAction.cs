/*
 * Undo record for reversing the selected hit objects. It backs up nothing itself, and on every
 * state change it hands the compose screen's ReverseSelection to applyEditorChange.
 */
using osu.GameplayElements.HitObjects;
using osu_common;
using osu.Helpers;
using System;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectReverseAction : HitObjectAction
    {
        internal HitObjectReverseAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            Type = ActionType.HitObject_Reverse;
        }

        internal override bool SetBackupData()
        {
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                // There is nothing to reverse when no objects were changed.
                return changedObjects.Count > 0;
            }
        }

        internal override void ChangeState(State undoState)
        {
            // undoState is ignored, so the same call serves both Undo and Redo.
            applyEditorChange(ActiveManager.Editor.Compose.ReverseSelection);
        }
    }
}
