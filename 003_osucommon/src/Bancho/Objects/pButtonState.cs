using System;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// The buttons held in a replay frame: the two mouse buttons and the two keys standing in for them.
    /// </summary>
    [Flags]
    public enum pButtonState
    {
        None = 0,
        Left1 = 1,
        Right1 = 2,
        Left2 = 4,
        Right2 = 8
    }
}
