/*
 * Byte-sized day kind: AC_TZ_HOLIDAY is 0, AC_TZ_WORKDAY is 1.
 */
namespace SolsaRio.Enums
{
    public enum DAYTYPE : byte
    {
        AC_TZ_HOLIDAY,
        AC_TZ_WORKDAY
    }
}
