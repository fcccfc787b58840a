namespace RetroGecko.PluginSdk.Editor;

/// <summary>
/// Handle on the open editor, implemented by the game.
/// </summary>
public interface IEditorInterface
{
}
