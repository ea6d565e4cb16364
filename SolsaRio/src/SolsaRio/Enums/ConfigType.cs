/*
 * Byte-sized object kind numbered 0 to 6; Script reports SCRIPT and User reports USER.
 */
namespace SolsaRio.Enums
{
    public enum ConfigType : byte
    {
        PPK,
        SCRIPT,
        SYSTEMCLOCK,
        TCO,
        USER,
        VAR,
        ZONE
    }
}
