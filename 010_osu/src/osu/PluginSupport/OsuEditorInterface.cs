/*
 * Gives plugins an IEditorInterface object that holds a reference to one Editor.
 */
using RetroGecko.PluginSdk.Editor;
using osu.GameModes.Edit;

namespace osu.PluginSupport;

public class OsuEditorInterface : IEditorInterface
{
    private Editor _editor;

    internal OsuEditorInterface(Editor editor)
    {
        _editor = editor;
    }
}
