/*
 * Byte-sized port mode; ARCHER, not DISABLED, is 0, and PRINTER is 3.
 */
namespace SolsaRio.Enums
{
    public enum RS232TYPE : byte
    {
        ARCHER,
        DISABLED,
        MODEM,
        PRINTER
    }
}
