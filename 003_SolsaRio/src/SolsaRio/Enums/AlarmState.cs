namespace SolsaRio.Enums
{
    public enum AlarmState
    {
        ALARM,
        BURGLARY,
        NORM,
        SILENTALARM
    }
}
