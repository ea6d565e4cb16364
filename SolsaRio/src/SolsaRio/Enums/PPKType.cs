/*
 * Device model numbered 0 to 6 in declaration order; GetConfigsList chooses its extra objects by
 * this value.
 */
namespace SolsaRio.Enums
{
    public enum PPKType : byte
    {
        PPK,
        PPK_E,
        PPK_E_9,
        PPK_M,
        PPK_T,
        Unknown,
        ZDV
    }
}
