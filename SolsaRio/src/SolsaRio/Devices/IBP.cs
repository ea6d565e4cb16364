/*
 * Models the IBP12 device as a header plus four data bytes, of which only the first is read or
 * written here: bits 0 and 1 are fault flags exposed in negated form, so a clear bit means no
 * fault.
 */
using System;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace SolsaRio.Devices
{
    public sealed class IBP : NetDevice
    {
        private const int DATALENGTH = 4;
        public override NetDevType Type => NetDevType.IBP12;

        public IBP() : base(DATALENGTH)
        {
            // Setting both No... properties to true leaves bits 0 and 1 of the first data byte
            // clear.
            setDefaultProperties();
        }

        public IBP(byte[] data) : base(data)
        {
        }



        /// <summary>
        /// Отсутствие неисправности батареи в ИБП
        /// </summary>
        public bool NoBatteryFault
        {
            get => !Utils.Utils.GetBit(Data[HeaderSize], 0);
            // True clears bit 0 and false sets it, mirroring the negated getter; the other bits of
            // the byte are kept.
            set => Data[HeaderSize] = value ? (byte)(Data[HeaderSize] & ~1) : (byte)(Data[HeaderSize] | 1 << 0);
        }

        /// <summary>
        /// Отсутствие неисправности 220V в ИБП
        /// </summary>
        public bool No220Fault
        {
            get => !Utils.Utils.GetBit(Data[HeaderSize], 1);
            set => Data[HeaderSize] = value ? (byte)(Data[HeaderSize] & ~(1 << 1)) : (byte)(Data[HeaderSize] | 1 << 1);
        }

        #region private

        private void setDefaultProperties()
        {
            NoBatteryFault = true;
            No220Fault = true;
        }

        #endregion
    }
}
