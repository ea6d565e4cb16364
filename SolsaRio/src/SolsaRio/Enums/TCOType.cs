/*
 * Byte-backed kinds numbered 0 to 11 by position, so UNDEFINED is 11; reordering members changes
 * their values.
 */
namespace SolsaRio.Enums
{
    public enum TCOType : byte
    {
        ADDR_INPUT,
        ADDR_OUTPUT,
        AREA_LINK,
        READER,
        RIELTA_INPUT,
        RIELTA_OUTPUT,
        SYS_AP,
        SYS_BISINDICATOR,
        SYS_INPUT,
        SYS_OUTPUT,
        TCO_SCRIPT,
        UNDEFINED
    }
}
