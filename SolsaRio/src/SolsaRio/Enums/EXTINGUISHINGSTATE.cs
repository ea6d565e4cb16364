/*
 * Extinguishing state, 0 to 3; AreaStatus stores it in bits 6-7 of byte 0.
 */
namespace SolsaRio.Enums
{
    public enum EXTINGUISHINGSTATE
    {
        AUTO_OFF,
        END_OF_EXTINGUICHING,
        EVACUATION,
        EXTINGUICHING
    }
}
