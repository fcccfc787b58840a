/*
 * Undoable reversal of the selected hit objects, carried out through the editor's Compose
 * ReverseSelection operation.
 */
using System;
using osu.GameModes.Edit.Core;
using Action = osu.GameModes.Edit.Core.Action;
using osu.GameplayElements.HitObjects;
using osu_common.Helpers;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectReverseAction : HitObjectAction
    {
        internal HitObjectReverseAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            Type = ActionType.ReverseHitObject;
        }

        /// <summary>
        /// Nothing is captured here; the reversal is run again when the state changes.
        /// </summary>
        internal override bool SetBackupData() => true;

        internal override bool HasChange => changedObjects.Count > 0;

        internal override void ChangeState(State undoState)
        {
            // The same operation is applied for both undo and redo; undoState is not read.
            applyEditorChange(ActiveManager.Editor.Compose.ReverseSelection);
        }
    }
}
