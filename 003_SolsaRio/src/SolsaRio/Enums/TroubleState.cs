namespace SolsaRio.Enums
{
    public enum TroubleState
    {
        LOSTCONNECTION,
        NORM,
        TROUBLE,
        WARNING
    }
}
