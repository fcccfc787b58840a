using System;

namespace osu_common
{
    /// <summary>
    /// Mods a play runs with, one bit each; the Key mods give the mania key count, KeyMod holds them all.
    /// </summary>
    [Flags]
    public enum Mods
    {
        None = 0,
        NoFail = 1 << 0,
        Easy = 1 << 1,
        NoVideo = 1 << 2,
        Hidden = 1 << 3,
        HardRock = 1 << 4,
        SuddenDeath = 1 << 5,
        DoubleTime = 1 << 6,
        Relax = 1 << 7,
        HalfTime = 1 << 8,
        Flashlight = 1 << 9,
        Autoplay = 1 << 10,
        SpunOut = 1 << 11,
        Autopilot = 1 << 12,
        Relax2 = Autopilot,
        Perfect = 1 << 13,
        Key4 = 1 << 14,
        Key5 = 1 << 15,
        Key6 = 1 << 16,
        Key7 = 1 << 17,
        Key8 = 1 << 18,
        FadeIn = 1 << 19,
        Random = 1 << 20,
        Key9 = 1 << 21,
        KeyCoop = 1 << 22,
        Key1 = 1 << 23,
        Key2 = 1 << 24,
        Key3 = 1 << 25,
        ScoreV2 = 1 << 26,
        Mirror = 1 << 27,
        TouchDevice = 1 << 28,
        KeyMod = Key1 | Key2 | Key3 | Key4 | Key5 | Key6 | Key7 | Key8 | Key9 | KeyCoop
    }
}
