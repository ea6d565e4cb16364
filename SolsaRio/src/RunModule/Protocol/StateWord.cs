/*
 * One-byte state word whose members are single bits that may combine.
 */
using System;

namespace RunModule.Protocol
{
    [Flags]
    public enum StateWord : byte
    {
        MULTI_IP = 0x1,
        NEW_STATUSES = 0x2,
        PROTOCOL = 0x4,
        SERIAL_SEARCH_RUNNING = 0x8
    }
}
