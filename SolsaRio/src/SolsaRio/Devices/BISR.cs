/*
 * Models the BIS device as a header plus one data byte, exposed as Brightness; a new device starts
 * at brightness 3, while one built from bytes keeps what those bytes hold.
 */
using System;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;

namespace SolsaRio.Devices
{
    public sealed class BISR : NetDevice
    {
        private const int DATALENGTH = 1;
        public override NetDevType Type => NetDevType.BIS;

        public BISR() : base(DATALENGTH)
        {
            Brightness = 3;
        }

        public BISR(byte[] data) : base(data)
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
