/*
 * Bypass state, 0 to 3; AreaStatus stores it in bits 0-1 of byte 1.
 */
namespace SolsaRio.Enums
{
    public enum BypassState
    {
        DISABLE = 1,
        DISABLE_BY_ARM = 2,
        DISABLE_BY_RESTORE = 3,
        NOT = 0
    }
}
