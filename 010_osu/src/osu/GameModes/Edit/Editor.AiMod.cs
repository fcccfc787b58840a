/*
 * The editor's AiMod window (aiMod): made on first use and kept, so that its findings stay between
 * showings; the report picked in it is drawn over the editor each frame, and it closes with the editor.
 */
using osu.GameModes.Edit.AIMod;

namespace osu.GameModes.Edit
{
    internal partial class Editor
    {
        internal AIModWindow aiMod;

        internal void ShowAiMod()
        {
            if (aiMod == null)
                aiMod = new AIModWindow(this);
            aiMod.Show(GameBase.Form);
        }
    }
}
