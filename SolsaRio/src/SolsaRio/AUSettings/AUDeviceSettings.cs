using System;
using SolsaRio.Enums;

namespace SolsaRio.AUSettings
{
    /// <summary>
    /// Настройки адресного устройства: the type-specific bytes that follow the serial number in
    /// the device's wire record, viewed in place.
    /// </summary>
    public sealed class AUDeviceSettings
    {
        private readonly byte[] _data;
        private readonly int _index;

        public AUDeviceSettings(AUType type, byte[] data, int index)
        {
            Type = type;
            _data = data;
            _index = index;
        }

        /// <summary>
        /// Тип адресного устройства.
        /// </summary>
        public AUType Type { get; }

        /// <summary>
        /// Число байт настроек.
        /// </summary>
        public int Size => Math.Max(0, _data.Length - _index);

        /// <summary>
        /// Байт настроек с указанным номером.
        /// </summary>
        public byte this[int i]
        {
            get => _data[_index + i];
            set => _data[_index + i] = value;
        }

        /// <summary>
        /// Returns a copy of the settings bytes.
        /// </summary>
        public byte[] GetData()
        {
            var data = new byte[Size];
            Array.Copy(_data, _index, data, 0, data.Length);
            return data;
        }
    }
}
