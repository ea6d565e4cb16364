namespace SolsaRio.Enums
{
    public enum FireState
    {
        ATTENTION,
        FIRE,
        NORM
    }
}
