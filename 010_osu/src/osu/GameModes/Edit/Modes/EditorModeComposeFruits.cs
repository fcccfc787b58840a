/*
 * Editor compose mode that measures the distance between two object positions by horizontal offset
 * alone, so objects that differ only vertically count as coincident.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.Modes
{
    sealed class EditorModeComposeFruits : EditorModeCompose
    {
        public EditorModeComposeFruits(Editor e)
            : base(e)
        { }

        protected override float getObjectPositionalDifference(Vector2 p1, Vector2 p2)
        {
            return Math.Abs(p1.X - p2.X);
        }
    }
}
