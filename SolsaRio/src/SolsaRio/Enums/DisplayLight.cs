/*
 * Byte-sized setting with two values, DL5 at 0 and DL9 at 1.
 */
namespace SolsaRio.Enums
{
    public enum DisplayLight : byte
    {
        DL5,
        DL9
    }
}
