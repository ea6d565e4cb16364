/*
 * Byte-sized reader interface numbered 0 to 2 in declaration order.
 */
namespace SolsaRio.Enums
{
    public enum ReaderInterface : byte
    {
        TouchMemory_IButton,
        TouchMemory_IButton26,
        Wiegand26
    }
}
