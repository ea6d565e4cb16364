/*
 * Fire state, 0 to 2; it is stored in AreaStatus bits 0-1, where 3 has no name.
 */
namespace SolsaRio.Enums
{
    public enum FireState
    {
        ATTENTION = 1,
        FIRE = 2,
        NORM = 0
    }
}
