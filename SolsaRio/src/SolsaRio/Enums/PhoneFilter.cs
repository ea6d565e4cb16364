/*
 * Flags in a ushort using only its low three bits; e.g. alarms | fires is 0x5.
 */
using System;

namespace SolsaRio.Enums
{
    [Flags]
    public enum PhoneFilter : ushort
    {
        alarms = 0x1,
        faults = 0x2,
        fires = 0x4
    }
}
