/*
 * Miss-sound timing choices; Combo20 is zero, so it is the default value.
 */
using System;

namespace osu.GameModes.Play.Rulesets
{
    [Flags]
    public enum MissSoundType { Combo20 = 0, FirstThenCombo20 = 1, Always = 2 }
}
