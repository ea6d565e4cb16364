/*
 * Byte-sized device type whose values run 0 to 20 with no gaps or repeats: NONE is 0, A2DPI is 1,
 * each later member adds one up to MPT at 19, and OSZ is 20.
 */
namespace SolsaRio.Enums
{
    public enum AUType : byte
    {
        A2DPI = 1,
        A2ISM2,
        A2RPI,
        ADPI,
        AMK,
        AOPI,
        AR1,
        AR5,
        ARMINI,
        ATI,
        AVI,
        IRS,
        ISM1,
        ISM2,
        ISM220,
        ISM4,
        ISM5,
        MKZ,
        MPT,
        NONE = 0,
        OSZ = 20
    }
}
