/*
 * Byte-sized routing mode: DYNAMIC is 0 and STATIC is 1.
 */
namespace SolsaRio.Enums
{
    public enum Routing : byte
    {
        DYNAMIC,
        STATIC
    }
}
