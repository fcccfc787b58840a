/*
 * The compose mode of the editor: the selected objects, the object under the cursor and the slider being
 * placed. Object positions are compared by their distance on the gamefield.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;

namespace osu.GameModes.Edit.Modes
{
    internal class EditorModeCompose
    {
        protected readonly Editor editor;
        internal List<HitObject> selectedObjects = new List<HitObject>();
        internal HitObject hoveredObject;
        internal SliderOsu sliderPlacementCircle;

        public EditorModeCompose(Editor e)
        {
            editor = e;
        }

        protected virtual float getObjectPositionalDifference(Vector2 p1, Vector2 p2)
        {
            return Vector2.Distance(p1, p2);
        }

        internal void Select(HitObject h)
        {
            if (selectedObjects.Contains(h))
                return;
            selectedObjects.Add(h);
            h.Selected = true;
        }

        internal void SelectNone()
        {
            foreach (HitObject h in selectedObjects)
                h.Selected = false;
            selectedObjects.Clear();
        }
    }
}
