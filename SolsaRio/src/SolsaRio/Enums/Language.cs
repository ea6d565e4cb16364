/*
 * Byte-sized language choice numbered 0 to 2, with LANGUAGE_DEFAULT at 0.
 */
namespace SolsaRio.Enums
{
    public enum Language : byte
    {
        LANGUAGE_DEFAULT,
        LANGUAGE_ENLISH,
        LANGUAGE_RUSSIAN
    }
}
