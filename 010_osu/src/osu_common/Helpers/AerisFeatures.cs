/*
 * The features a server announces it supports (AerisHelper.PacketFeatures).
 */
using System;

namespace osu_common.Helpers
{
    [Flags]
    public enum AerisFeatures
    {
        None = 0,
        Groups = 1,
        Cheats = 2
    }
}
