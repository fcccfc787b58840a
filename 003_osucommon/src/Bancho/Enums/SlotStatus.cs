using System;

namespace osu_common.Bancho.Enums
{
    [Flags]
    public enum SlotStatus
    {
        Open = 1,
        Locked = 2,
        NotReady = 4,
        Ready = 8,
        Playing = 16,
        Complete = 32,
        HasPlayer = NotReady | Ready | Playing | Complete
    }
}
