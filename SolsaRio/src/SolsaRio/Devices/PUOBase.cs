/*
 * Shared data layout for the PUO panel variants: twelve data bytes after the header. Byte 0 holds
 * six option bits and bytes 2 to 7 hold three 16-bit values; byte 1 and bytes 8 to 11 are not
 * touched here. Every property reads and writes Data directly, so the byte array is the only state
 * besides Type. Subclasses give the concrete type to the protected constructor for a new device
 * and also return it from their own Type override.
 */
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;
using System;


namespace SolsaRio.Devices
{
    public abstract class PUOBase : NetDevice
    {
        private const int DATALENGTH = 12;
        /// <summary>
        /// Only the type-taking constructor assigns this; the byte constructor leaves it unset, and
        /// both subclasses override the getter with a constant.
        /// </summary>
        public override NetDevType Type { get; protected set; }

        protected PUOBase(NetDevType devType) : base(DATALENGTH)
        {
            Type = devType;
        }

        protected PUOBase(byte[] data) : base(data)
        {
        }

        public bool Backlight
        {
            get => Utils.Utils.GetBit(Data[HeaderSize], 0);
            set => Data[HeaderSize] = Utils.Utils.SetBit(Data[HeaderSize], 0, value);
        }

        public bool Block
        {
            get => Utils.Utils.GetBit(Data[HeaderSize], 1);
            set => Data[HeaderSize] = Utils.Utils.SetBit(Data[HeaderSize], 1, value);
        }

        public bool HomeMode
        {
            get => Utils.Utils.GetBit(Data[HeaderSize], 2);
            set => Data[HeaderSize] = Utils.Utils.SetBit(Data[HeaderSize], 2, value);
        }

        public bool EnableAutoBlocking
        {
            get => !Utils.Utils.GetBit(Data[HeaderSize], 3);
            // Stored inverted: bit 3 set means auto-blocking is off, so a clear bit enables it.
            set => Data[HeaderSize] = Utils.Utils.SetBit(Data[HeaderSize], 3, !value);
        }

        public bool DisableBuzzer
        {
            get => Utils.Utils.GetBit(Data[HeaderSize], 4);
            set => Data[HeaderSize] = Utils.Utils.SetBit(Data[HeaderSize], 4, value);
        }

        public bool OnlyPinAndCard
        {
            get => Utils.Utils.GetBit(Data[HeaderSize], 5);
            set => Data[HeaderSize] = Utils.Utils.SetBit(Data[HeaderSize], 5, value);
        }


        public ushort NotifyTime
        {
            // Bytes 2 and 3 of the data. AccessLevel and UserNumber follow at offsets 4 and 6,
            // each two bytes wide.
            get => Utils.Utils.GetUshort(Data, HeaderSize + 2);
            set => Utils.Utils.SetUshort(Data, HeaderSize + 2, value);
        }

        public ushort AccessLevel
        {
            get => Utils.Utils.GetUshort(Data, HeaderSize + 4);
            set => Utils.Utils.SetUshort(Data, HeaderSize + 4, value);
        }

        public ushort UserNumber
        {
            get => Utils.Utils.GetUshort(Data, HeaderSize + 6);
            set => Utils.Utils.SetUshort(Data, HeaderSize + 6, value);
        }
    }
}
