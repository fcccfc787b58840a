/*
 * The hit sounds an object plays, as the .osu file's sound bits give them; Normal always plays.
 */
using System;

namespace osu.GameplayElements.HitObjects
{
    [Flags]
    public enum HitObjectSoundType
    {
        None = 0,
        Normal = 1,
        Whistle = 2,
        Finish = 4,
        Clap = 8
    }
}
