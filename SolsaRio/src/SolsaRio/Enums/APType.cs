/*
 * Byte-sized access point kind; NOT_USED is 0, the rest count up to 4.
 */
namespace SolsaRio.Enums
{
    public enum APType : byte
    {
        NOT_USED,
        READER_BUTTON_OUT,
        TURNGATE,
        TWO_READERS_TYPE1,
        TWO_READERS_TYPE2
    }
}
