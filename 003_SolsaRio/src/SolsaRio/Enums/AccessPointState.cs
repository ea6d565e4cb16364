namespace SolsaRio.Enums
{
    public enum AccessPointState
    {
        AUPSUCCESS,
        BLOCKED,
        DEBLOCKED,
        NORM
    }
}
