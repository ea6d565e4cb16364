/*
 * Exposes a 12-byte RROP configuration record as typed properties over a caller-owned byte array
 * starting at a given offset. Every setter writes straight into that shared buffer and then raises
 * PropertyChanged with the property's name. The layout is the code at bytes 0-3, routing at 4, the
 * global section flags at 5, and three ushort masks at 6, 8 and 10.
 */
using System;
using System.Text;
using SolsaRio.Annotations;
using SolsaRio.Configurations.Devices;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Enums;
using SolsaRio.Utils;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace SolsaRio.Configurations.RS232
{
    /// <summary>
    /// Описывает конфигурацию РРОП
    /// </summary>
    public sealed class ArcherConfig : INotifyPropertyChanged
    {
        public const int DATALENGTH = 12;

        /// <summary>
        /// Kept by reference, so edits here are visible to anything else holding the array, which
        /// must have at least startIndex + 12 bytes.
        /// </summary>
        private readonly byte[] _data;
        private readonly int _startIndex;
        public ArcherConfig(byte[] data, int startIndex)
        {
            _data = data;
            _startIndex = startIndex;
        }

        public uint Code
        {
            // Four bytes at the start of the record in BitConverter's machine byte order; the
            // setter writes them back at the same offset.
            get { return BitConverter.ToUInt32(_data, _startIndex); }
            set
            {
                Utils.Utils.CopyArray(BitConverter.GetBytes(value), _data, 0, _startIndex);
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Маршрутизация
        /// </summary>
        public Routing Routing
        {
            get { return (Routing) _data[_startIndex + 4]; }
            set
            {
                _data[_startIndex + 4] = (byte) value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Флаги глобальных разделов.
        /// </summary>
        internal GLOBALSECTIONS GlobalSections
        {
            // A single byte cast to GLOBALSECTIONS; bit patterns beyond the named flags pass
            // through unchanged.
            get { return (GLOBALSECTIONS) _data[_startIndex + 5]; }
            set
            {
                _data[_startIndex + 5] = (byte) value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Маски режимных локальных разделов (1- включен, 0 - выключен).
        /// </summary>
        internal ushort RropsMask
        {
            get { return BitConverter.ToUInt16(_data, _startIndex+6); }
            set
            {
                Utils.Utils.CopyArray(BitConverter.GetBytes(value), _data, 0, _startIndex+6);
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Маски расфиксации локальных разделов (1- включен, 0 - Выключен).
        /// </summary>
        internal ushort LocalSectionsMask
        {
            get { return BitConverter.ToUInt16(_data, _startIndex + 8); }
            set
            {
                Utils.Utils.CopyArray(BitConverter.GetBytes(value), _data, 0, _startIndex + 8);
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Маски расфиксации глобальных разделов (1- включен, 0 - Выключен).
        /// </summary>
        internal ushort DevicesMask
        {
            get { return BitConverter.ToUInt16(_data, _startIndex + 10); }
            set
            {
                Utils.Utils.CopyArray(BitConverter.GetBytes(value), _data, 0, _startIndex + 10);
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Raised after each write, and CallerMemberName supplies the name of the property
            // whose setter called it.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
