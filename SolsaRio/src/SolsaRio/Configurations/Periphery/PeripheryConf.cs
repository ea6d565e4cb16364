namespace SolsaRio.Configurations.Periphery
{
    /// <summary>
    /// Настройки сетевой периферии прибора: byte 0 is the periphery mode, bytes 1-3 are reserved.
    /// </summary>
    public sealed class PeripheryConf : ConfigObjectBase
    {
        public const int DATALENGTH = 4;

        public PeripheryConf() : base(new byte[DATALENGTH])
        {
            Mode = PeripheryMode.Mode1;
        }

        public PeripheryConf(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Режим работы сетевой периферии.
        /// </summary>
        public PeripheryMode Mode
        {
            get => (PeripheryMode)Data[0];
            set => Data[0] = (byte)value;
        }
    }
}
