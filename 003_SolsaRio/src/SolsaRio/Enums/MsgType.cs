namespace SolsaRio.Enums
{
    public enum MsgType
    {
        Error,
        Info,
        Warning
    }
}
