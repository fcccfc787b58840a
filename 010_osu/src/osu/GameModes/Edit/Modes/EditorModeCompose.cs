/*
 * The compose mode of the editor as its newer code and outside tools see it: the editor's selected
 * objects, the object under the cursor and the slider being placed. Object positions are compared by
 * their distance on the gamefield.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.Modes
{
    internal partial class EditorModeCompose
    {
        protected readonly Editor editor;

        internal List<HitObject> selectedObjects => editor.SelectedObjects;
        internal HitObject hoveredObject => editor.HoveredObject;
        internal Slider sliderPlacementCircle => editor.SliderPlacementCircle;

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
            editor.Select(h);
        }

        internal void SelectNone()
        {
            editor.SelectNone();
        }
    }
}
