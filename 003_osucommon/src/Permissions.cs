/*
 * Flag bits for access levels; Supporter shares Subscriber's bit, so both compare equal.
 */
using System;

namespace osu_common
{
    [Flags]
    public enum Permissions
    {
        None = 0,
        Normal = 1,
        BAT = 2,
        Subscriber = 4,
        Supporter = Subscriber,
        Admin = 8
    }
}
