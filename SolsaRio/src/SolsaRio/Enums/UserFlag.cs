/*
 * Ushort bit flags, one bit each from 0x8 to 0x400, combined with |; bits 0 to 2 have no named
 * member.
 */
using System;

namespace SolsaRio.Enums
{
    [Flags]
    public enum UserFlag : ushort
    {
        AC_FLAG_GUARD_CHECK = 0x8,
        AC_FLAG_IBUTTON_PRESENT = 0x10,
        AC_FLAG_LOG_IN_CONSOLE = 0x20,
        AC_FLAG_NAME_PRESENT = 0x40,
        AC_FLAG_PHONE_PRESENT = 0x80,
        AC_FLAG_PIN_PRESENT = 0x100,
        AC_FLAG_STORED_LOCALLY = 0x200,
        AC_FLAG_WIEGAND_PRESENT = 0x400
    }
}
