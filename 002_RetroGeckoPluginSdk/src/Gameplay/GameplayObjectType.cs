/*
 * Byte-sized kind of hit object, passed to GameplayPlugin.OnHit.
 */
namespace RetroGecko.PluginSdk.Gameplay;

public enum GameplayObjectType : byte
{
    Circle,
    Slider,
    Spinner
}
