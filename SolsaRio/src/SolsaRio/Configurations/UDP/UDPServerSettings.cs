using System;

namespace SolsaRio.Configurations.UDP
{
    /// <summary>
    /// Настройки UDP сервера прибора: byte 0 is the enable flag, byte 1 is reserved, bytes 2-3
    /// hold the port.
    /// </summary>
    public sealed class UDPServerSettings : ConfigObjectBase
    {
        public const int DATALENGTH = 4;
        public const ushort DEFAULT_PORT = 2000;

        public UDPServerSettings() : base(new byte[DATALENGTH])
        {
            Port = DEFAULT_PORT;
        }

        public UDPServerSettings(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// UDP сервер включён.
        /// </summary>
        public bool Enabled
        {
            get => Data[0] != 0;
            set => Data[0] = (byte)(value ? 1 : 0);
        }

        public ushort Port
        {
            get => BitConverter.ToUInt16(Data, 2);
            set => BitConverter.GetBytes(value).CopyTo(Data, 2);
        }
    }
}
