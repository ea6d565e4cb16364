/*
 * Byte-sized switch: HIDE is 0 and SHOW is 1.
 */
namespace SolsaRio.Enums
{
    public enum GLOBALSECTIONS : byte
    {
        HIDE,
        SHOW
    }
}
