/*
 * Access point state, 0 to 3; TCOStatus stores it in two bits, bits 6-7 of byte 0.
 */
namespace SolsaRio.Enums
{
    public enum AccessPointState
    {
        AUPSUCCESS = 3,
        BLOCKED = 1,
        DEBLOCKED = 2,
        NORM = 0
    }
}
