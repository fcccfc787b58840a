/*
 * The editor members that the change records (ChangeManager and its actions) call, on what this
 * editor has: its menus stand for the editor's modes, and the selection, the drag and the slider
 * being placed are the editor's own. This editor has no break drag: breaks follow the hit objects
 * when the beatmap is saved, so a restore only marks them to be checked.
 * Placing, moving and deleting hit objects, new combo toggles, reversing and rotating, adding or removing
 * timing points and the slider tick rate and velocity go through the editor's ChangeManager; the other
 * changes still keep UndoState steps. A null step in the editor's
 * history stands for a step of the ChangeManager, so undo and redo keep one order.
 */
using System.Collections.Generic;
using osu.GameModes.Edit.Records;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;

namespace osu.GameModes.Edit
{
    internal partial class Editor
    {
        private ChangeManager changeManager;
        internal ChangeManager ChangeManager => changeManager ?? (changeManager = new ChangeManager(this));

        internal Menus CurrentMode => CurrentMenu;

        private void recordAdd(HitObject h)
        {
            ChangeManager.BeginAction(ChangeType.HitObject, ActionType.Hitobject_Add, h);
            finishRecord();
        }

        private void finishRecord(bool kept = true)
        {
            if (!ChangeManager.StateDirty)
                return;
            ChangeManager.FinishAction(false, false);
            // A step that changed nothing leaves the change manager with no record: it takes no place here either.
            if (!kept || ChangeManager.CurrentChangeType == ChangeType.Error)
                return;
            HistoryBackward.Add(null);
            HistoryForward.Clear();
            changed();
        }

        private bool undoRecord()
        {
            if (HistoryBackward[HistoryBackward.Count - 1] != null)
                return false;
            HistoryBackward.RemoveAt(HistoryBackward.Count - 1);
            HistoryForward.Push(null);
            ChangeManager.Undo();
            changed();
            return true;
        }

        private bool redoRecord()
        {
            if (HistoryForward.Peek() != null)
                return false;
            HistoryBackward.Add(HistoryForward.Pop());
            ChangeManager.Redo();
            changed();
            return true;
        }
        internal bool BreakDirty;
        internal bool CheckInvalidBreaks;

        internal void UpdateBreaks(bool force)
        {
            if (force)
                BreakDirty = true;
        }

        internal void FinishBreakDrag(bool cancel)
        {
            EndDrag();
        }

        /// <summary>
        /// Ends a drag in progress as the mouse's release would.
        /// </summary>
        internal bool EndDrag()
        {
            if (!IsDragging)
                return false;
            Game1_OnEndDrag(null, null);
            return true;
        }

        internal void RemovePlacementObject()
        {
            removeMouseCircle();
        }
    }
}

namespace osu.GameModes.Edit.Modes
{
    internal partial class EditorModeCompose
    {
        internal bool resetDrag;

        internal void HandleDrag(bool continueDrag)
        {
            resetDrag = !continueDrag && editor.EndDrag();
        }

        internal bool HasPlacementObjects()
        {
            return sliderPlacementCircle != null;
        }

        internal void RemovePlacementObject()
        {
            editor.RemovePlacementObject();
        }

        internal void ReverseSelection() => editor.ReverseSelection();

        internal void RotateSelectionClockwise() => editor.RotateSelectionClockwise();

        internal void RotateSelectionAnticlockwise() => editor.RotateSelectionAnticlockwise();

        /// <summary>
        /// Objects that a restore took out of the beatmap leave the selection.
        /// </summary>
        internal void RefreshSelection()
        {
            foreach (HitObject h in selectedObjects.ToArray())
                if (!editor.hitObjectManager.hitObjects.Contains(h))
                {
                    h.Selected = false;
                    selectedObjects.Remove(h);
                }
        }

        internal void ReplaceSelection(List<object> objects)
        {
            SelectNone();
            foreach (object o in objects)
                if (o is HitObject h)
                    Select(h);
        }
    }
}

namespace osu.GameModes.Edit.Records
{
    internal static class SliderCircles
    {
        // This editor selects a slider whole, never one of its circles: none of them counts as selected.
        extension(SliderOsu s)
        {
            internal List<HitCircleOsu> sliderAllCircles => new List<HitCircleOsu>();
        }
    }
}
