/*
 * Models the PPD01 device as a header plus two data bytes: byte 0 is the indicator brightness and
 * bit 0 of byte 1 is the StartExtinguishing flag. A new device sets only the brightness, to 3; one
 * built from bytes keeps both values as given.
 */
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace SolsaRio.Devices
{
    public sealed class PPD : NetDevice
    {
        private const int DATALENGTH = 2;
        public PPD() : base(DATALENGTH)
        {
            Brightness = 3;
        }

        public PPD(byte[] data) : base(data)
        {
        }

        public override NetDevType Type => NetDevType.PPD01;


        /// <summary>
        /// Яркость свечения индикаторного поля
        /// </summary>
        public byte Brightness
        {
            get => Data[HeaderSize];
            set => Data[HeaderSize] = value;
        }

        /// <summary>
        /// Режим глушения ложных пожаров
        /// </summary>
        public bool StartExtinguishing
        {
            get => Utils.Utils.GetBit(Data[HeaderSize + 1], 0);
            // Only bit 0 of the second data byte changes; its other bits are kept.
            set => Data[HeaderSize + 1] = Utils.Utils.SetBit(Data[HeaderSize + 1], 0, value);
        }

    }
}
