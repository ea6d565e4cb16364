namespace SolsaRio
{
    /// <summary>
    /// IsSuccessful and Msg together are the result of a command. Msg carries the error text on
    /// failure.
    /// </summary>
    public interface ICmdResponce
    {
        /// <summary>
        /// Успешное завершение команды
        /// </summary>
        bool IsSuccessful { get; set; }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        string Msg { get; set; }
    }
    /// <summary>
    /// The result is a typed value. Implementations with nullable T can return null when the
    /// command fails.
    /// </summary>
    public interface ICmdResponce<T> : ICmdResponce
    {
        T Result { get; set; }
    }

}
