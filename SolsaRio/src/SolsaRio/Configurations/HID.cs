using System;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio.Configurations
{
    /// <summary>
    /// Аппаратный идентификатор устройства (4 байта, little-endian ComplexID): байт 0 резерв,
    /// байты 1..2 серийный номер, байт 3 тип устройства. For example, type 0x36 and serial 0x0123
    /// give ComplexID 0x36012300. The byte[] constructor views the array in place.
    /// </summary>
    public sealed class HID
    {
        #region Constants

        public const int DATALENGTH = 4;

        #endregion

        #region Private Fields

        private readonly byte[] _data;

        #endregion

        #region Constructors

        /// <summary>
        /// Views the first four bytes of the array, so writes go straight into it.
        /// </summary>
        public HID(byte[] data)
        {
            _data = data;
        }

        public HID(uint complexID) : this(new byte[DATALENGTH])
        {
            ComplexID = complexID;
        }

        public HID(NetDevType deviceType, ushort serialNumber) : this(new byte[DATALENGTH])
        {
            DeviceType = deviceType;
            SerialNumber = serialNumber;
        }

        #endregion

        #region Properties

        public uint ComplexID
        {
            get => BitConverter.ToUInt32(_data, 0);
            set => BitConverter.GetBytes(value).CopyTo(_data, 0);
        }

        /// <summary>
        /// Серийный номер устройства.
        /// </summary>
        public ushort SerialNumber
        {
            get => BitConverter.ToUInt16(_data, 1);
            set => BitConverter.GetBytes(value).CopyTo(_data, 1);
        }

        /// <summary>
        /// Тип устройства.
        /// </summary>
        public NetDevType DeviceType
        {
            get => (NetDevType)_data[3];
            set => _data[3] = (byte)value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a copy of the four bytes.
        /// </summary>
        public byte[] GetData()
        {
            var data = new byte[DATALENGTH];
            Array.Copy(_data, 0, data, 0, DATALENGTH);
            return data;
        }

        public override bool Equals(object obj)
        {
            return obj is HID hid && hid.ComplexID == ComplexID;
        }

        public override int GetHashCode()
        {
            return ComplexID.GetHashCode();
        }

        public override string ToString()
        {
            return $"{DeviceType.GetString()} {SerialNumber}";
        }

        #endregion
    }
}
