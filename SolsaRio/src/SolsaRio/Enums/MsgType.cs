namespace SolsaRio.Enums
{
    /// <summary>
    /// Вид сообщения о ходе операции. Info and Error are the library's names for Normal and ERROR.
    /// </summary>
    public enum MsgType
    {
        Normal,
        APPROVE,
        ERROR,
        IN_PROGRESS,
        Warning,
        Info = Normal,
        Error = ERROR
    }
}
