/*
 * Named categories for engine subsystems such as startup, drawing, input, audio, networking,
 * OpenXR and asset loading.
 */
namespace GeckoEngine;

public enum GeckoCategory
{
    Startup,
    Drawable,
    Input,
    Draw,
    Update,
    Audio,
    Window,
    Network,
    Chat,
    Status,
    Notification,
    MassiveNotification,
    Config,
    BeatmapManager,
    TextureManager,
    Hardware,
    Interop,
    Updater,
    Job,
    OpenXR,
    FNA3D,
    SDL,
    OsuMain,
    AssetLoading,
    Online,
    Networking,
    GeckoNet,
    GeckoEngine,
    BeatmapLoading
}
