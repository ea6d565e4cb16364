namespace RunModule
{
    /// <summary>
    /// Параметры подключения RS-485.
    /// </summary>
    internal class RsParams
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        internal RsParams(string ppkComPort, int ppkBaudRate)
        {
            // No check is made here. A bad port name or baud rate shows up only when the
            // connection thread tries Open.
            PPKComPort = ppkComPort;
            PPKBaudRate = ppkBaudRate;
        }

        /// <summary>
        /// Имя COM-порта ППКПУ.
        /// </summary>
        internal string PPKComPort { get; private set; }

        /// <summary>
        /// Скорость ППКПУ.
        /// </summary>
        internal int PPKBaudRate { get; private set; }
    }
}
