/*
 * Records undo state for editor hit objects. BackupData passes each changed object from
 * storageIndex onward to a caller-supplied delegate. backupSelectedIndexes stores which circles of
 * changed sliders are selected in selectedSliderIndexes. applyEditorChange makes the changed
 * objects the editor selection before running an edit.
 */
using System;using System.Collections.Generic;using System.Text;using System.Drawing;using osu_common.Helpers;using osu.GameplayElements.HitObjects;using osu.GameplayElements.HitObjects.Osu;using osu.Graphics.Sprites;using osu.Graphics.Skinning;using osu.GameplayElements.Beatmaps;using osu.GameplayElements;using osu.Input.Handlers;using osu.GameplayElements.Events;using System.Diagnostics;
namespace osu.GameModes.Edit.Records
{
    abstract class HitObjectAction : Action
    {
        /// <summary>
        /// Positions in sliderAllCircles of selected circles; in the all-objects form, each
        /// slider's run ends with -1. Null when nothing was selected.
        /// </summary>
        protected List<int> selectedSliderIndexes;

        protected List<Microsoft.Xna.Framework.Vector2> startPositions;
        protected Microsoft.Xna.Framework.Vector2 firstPosition;

        internal HitObjectAction(HitObjectRecord record, Modifier mod) : base(record, mod) { }

        internal delegate void ApplyBackup(HitObject h);
        internal void BackupData(ApplyBackup backup)
        {
            // Objects before storageIndex are skipped, and every item is cast to HitObject.
            for (int i = base.storageIndex; i < changedObjects.Count; i++)
            {
                HitObject ho = (HitObject)changedObjects[i];
                backup(ho);
            }
        }

        protected void backupSelectedIndexes(bool checkAll)
        {
            // Cleared first, so each call rebuilds the list from scratch.
            selectedSliderIndexes = null;

            bool anySelected = false;
            if (checkAll)
            {
                selectedSliderIndexes = new List<int>();
                foreach (HitObject ho in changedObjects)
                {
                    if (!(ho is SliderOsu)) continue;
                    // For example, two sliders with circles 1 and 3 selected, then circle 0, give
                    // [1, 3, -1, 0, -1]; non-sliders add nothing.
                    if (backupSelectedIndexes((SliderOsu)ho))
                        anySelected = true;
                    selectedSliderIndexes.Add(-1);
                }
            }
            else
            {
                // With several changed objects and checkAll false, the list stays null.
                if (changedObjects.Count > 1) return;
                try
                {
                    if (changedObjects[0] is SliderOsu)
                    {
                        selectedSliderIndexes = new List<int>();
                        if (backupSelectedIndexes((SliderOsu)changedObjects[0]))
                            anySelected = true;
                    }
                }
                catch (ArgumentOutOfRangeException) { ;}
            }

            // A list holding only -1 markers still counts as nothing selected.
            if (!anySelected)
                selectedSliderIndexes = null;
        }

        protected bool backupSelectedIndexes(SliderOsu s)
        {
            bool anySelected = false;
            int	i = 0;
            // i counts every circle, selected or not, so the stored values are positions in
            // sliderAllCircles.
            foreach (HitCircleOsu c in s.sliderAllCircles)
            {
                if (c.Selected)
                {
                    anySelected = true;
                    selectedSliderIndexes.Add(i);
                }
                i++;
            }
            return anySelected;
        }

        protected void applyEditorChange(VoidDelegate editorAction)
        {
            // The selection is replaced first, so editorAction runs with the changed objects
            // selected.
            ActiveManager.Editor.Compose.ReplaceSelection(changedObjects);
            editorAction();
        }
    }
}
