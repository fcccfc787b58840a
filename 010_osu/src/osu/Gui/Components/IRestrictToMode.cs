using osu.GameModes.Play;

namespace osu.Gui.Components
{
    /// <summary>
    /// Use this interface to force an entity to only exist in a specific game mode.
    /// </summary>
    internal interface IRestrictToMode
    {
        OsuModes RestrictToMode { get; }
    }
}
