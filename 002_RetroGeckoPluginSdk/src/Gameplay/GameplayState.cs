/*
 * Combinable flags, so Playing | Paused is 3; None aliases NotPlaying.
 */
using System;

namespace RetroGecko.PluginSdk.Gameplay;

[Flags]
public enum GameplayState
{
    NotPlaying = 0,
    Playing = 1,
    Paused = 2,
    Multiplayer = 4,
    Break = 8,

    None = NotPlaying
}
