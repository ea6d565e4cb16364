/*
 * Byte-sized file kind: FILE_TYPE_BIN is 0 and FILE_TYPE_DATA is 1.
 */
namespace SolsaRio.Data
{
    public enum FileType : byte
    {
        FILE_TYPE_BIN,
        FILE_TYPE_DATA
    }
}
