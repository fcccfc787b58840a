/*
 * Enums for multiplayer special modes and replay actions. MultiSpecialModes is a flags set in
 * which FreeMod is a single bit. ReplayAction lists the kinds of action a replay frame can mark.
 */
using System;
using System.Runtime.InteropServices;

namespace osu_common.Bancho.Objects
{
    [ComVisible(false)]
    [Flags]
    public enum MultiSpecialModes
    {
        None = 0,
        FreeMod = 1
    }

    [ComVisible(false)]
    public enum ReplayAction
    {
        Standard,
        NewSong,
        Skip,
        Completion,
        Fail,
        Pause,
        Unpause,
        SongSelect,
        WatchingOther
    }
}
