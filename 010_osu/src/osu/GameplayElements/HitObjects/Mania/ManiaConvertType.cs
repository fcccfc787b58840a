/*
 * How an object of another mode becomes mania notes: ForceNotStack keeps its notes out of the columns
 * of the row before; KeepSingle puts it as one note in the first column.
 */
using System;

namespace osu.GameplayElements.HitObjects.Mania
{
    [Flags]
    internal enum ManiaConvertType
    {
        None = 0,
        ForceNotStack = 1,
        KeepSingle = 2
    }
}
