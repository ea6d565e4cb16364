/*
 * Int-backed states with explicit values from NORM 0 to LOSTCONNECTION 3.
 */
namespace SolsaRio.Enums
{
    public enum TroubleState
    {
        LOSTCONNECTION = 3,
        NORM = 0,
        TROUBLE = 2,
        WARNING = 1
    }
}
