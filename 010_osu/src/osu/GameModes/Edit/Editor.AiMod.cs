/*
 * The editor's AiMod window (aiMod): made on first use and kept, so that its findings stay between
 * showings; the report picked in it is drawn over the editor each frame, and it closes with the editor.
 * The newer ImGui AiMod window snaps times through the timing mode and selects all the objects of a
 * report through the compose mode.
 */
using osu.GameModes.Edit.AIMod;
using osu.GameModes.Edit.Modes;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit
{
    internal partial class Editor
    {
        internal AIModWindow aiMod;
        private EditorModeTiming timing;
        internal EditorModeTiming Timing => timing ?? (timing = new EditorModeTiming(this));

        internal void ShowAiMod()
        {
            if (aiMod == null)
                aiMod = new AIModWindow(this);
            aiMod.Show(GameBase.Form);
        }
    }
}

namespace osu.GameModes.Edit.Modes
{
    internal partial class EditorModeCompose
    {
        internal void Select(HitObject[] hitObjects)
        {
            editor.SelectNone();
            foreach (HitObject h in hitObjects)
                editor.Select(h);
        }
    }
}
