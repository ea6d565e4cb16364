namespace SolsaRio.Enums
{
    public enum BypassState
    {
        DISABLE,
        DISABLE_BY_ARM,
        DISABLE_BY_RESTORE,
        NOT
    }
}
