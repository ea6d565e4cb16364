/*
 * Byte-sized network device type numbered in declaration order from BIS at 0; RkLadoga reports RK
 * and PPK reports PPK.
 */
namespace SolsaRio.Enums
{
    public enum NetDevType : byte
    {
        BIS,
        BIS_01,
        IBP12,
        KA2,
        KD2,
        PC,
        PPD01,
        PPK,
        PPO01,
        PUO3,
        PUO3R,
        RK,
        SKASH,
        SKIU01,
        SKIU02,
        SKIU06,
        SKSHS01,
        SKSHS02,
        SKSHS04,
        SKSHS16,
        SKUP,
        TI
    }
}
