/*
 * Byte-sized flag with one named value, AL_FLAG_DENY equal to 1.
 */
namespace SolsaRio.Enums
{
    public enum AL_FLAG : byte
    {
        AL_FLAG_DENY = 1
    }
}
