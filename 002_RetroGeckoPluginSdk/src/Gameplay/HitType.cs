/*
 * Byte-sized hit results reported to GameplayPlugin.OnHit, with Miss as zero.
 */
namespace RetroGecko.PluginSdk.Gameplay;

public enum HitType : byte
{
    Miss,
    Tick, Spin, Hit50, Hit50m, Hit100, Hit100k, Hit100m, Hit300, Hit300m, Hit300k, Hit300g
}
