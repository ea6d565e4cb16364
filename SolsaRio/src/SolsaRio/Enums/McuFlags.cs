/*
 * Byte-sized flags, one bit each; they combine with OR, e.g. BeeperIsOff | LogOnSDCard is 0x6.
 */
using System;

namespace SolsaRio.Enums
{
    [Flags]
    public enum McuFlags : byte
    {
        AreasNumIsOff = 0x1,
        BeeperIsOff = 0x2,
        LogOnSDCard = 0x4,
        ReaderLoginIsOff = 0x8,
        ViewAllSensorsErrors = 0x10
    }
}
