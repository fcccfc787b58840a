/*
 * Where art may be looked up: the game's own, the current skin, the current beatmap's folder, or
 * the game's art of an older generation.
 */
using System;

namespace osu.Graphics.Skinning
{
    [Flags]
    public enum SkinSource
    {
        None = 0,
        Osu = 1,
        Skin = 2,
        Beatmap = 4,
        Stable2008 = 8,
        Stable2013 = 16,
        ExceptBeatmap = Osu | Skin,
        All = Osu | Skin | Beatmap
    }
}
