/*
 * An AiMod report picks the objects it is about in the open editor.
 */
using osu.GameModes.Edit;

namespace osu.GameplayElements.HitObjects
{
    public abstract partial class HitObject
    {
        internal void Select()
        {
            Editor.Instance?.Select(this);
        }
    }
}
