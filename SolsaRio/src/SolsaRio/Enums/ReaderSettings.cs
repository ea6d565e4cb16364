/*
 * Byte-sized flags whose eight single bits fill the byte; e.g. WIEGAND | READ_LOGS is 0x90, and
 * all set is 0xFF.
 */
using System;

namespace SolsaRio.Enums
{
    [Flags]
    public enum ReaderSettings : byte
    {
        DENY_PIN_READER1 = 0x1,
        DENY_PIN_READER2 = 0x2,
        FULL_LOAD = 0x4,
        IBUTTON26 = 0x8,
        READ_LOGS = 0x10,
        REQUIRE_PIN_AND_CARD_READER1 = 0x20,
        REQUIRE_PIN_AND_CARD_READER2 = 0x40,
        WIEGAND = 0x80
    }
}
