/*
 * Guard state, 0 to 3; AreaStatus stores it in bits 2-3 of byte 0.
 */
namespace SolsaRio.Enums
{
    public enum AlarmState
    {
        ALARM = 1,
        BURGLARY = 2,
        NORM = 0,
        SILENTALARM = 3
    }
}
