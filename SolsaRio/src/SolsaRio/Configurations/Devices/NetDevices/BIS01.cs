using SolsaRio.Enums;

namespace SolsaRio.Configurations.Devices.NetDevices
{
    /// <summary>
    /// Блок индикации БИС-01: one data byte after the header, like BISR.
    /// </summary>
    public sealed class BIS01 : NetDevice
    {
        private const int DATALENGTH = 1;

        public override NetDevType Type => NetDevType.BIS_01;

        public BIS01() : base(DATALENGTH)
        {
            // A new unit starts at brightness 3.
            Brightness = 3;
        }

        public BIS01(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Яркость свечения индикаторного поля
        /// </summary>
        public byte Brightness
        {
            get => Data[HeaderSize];
            set => Data[HeaderSize] = value;
        }
    }
}
