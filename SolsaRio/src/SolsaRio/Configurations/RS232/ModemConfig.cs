/*
 * Exposes a modem configuration record of DATALENGTH bytes as properties over a caller-owned array
 * at a start offset. Each change is written straight into that array, and PropertyChanged is then
 * raised. The layout is a flags byte, three single-byte settings, two uint values and one ushort,
 * five fixed-width zero-padded text fields read up to their first zero byte, and two four-byte
 * IPv4 DNS addresses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using SolsaRio.Annotations;
using SolsaRio.Configurations.Devices;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Enums;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolsaRio.Utils;

namespace SolsaRio.Configurations.RS232
{
    /// <summary>
    /// Описывает конфигурацию модема GSM Пиранья
    /// </summary>
    public sealed class ModemConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// 174 bytes: 14 bytes of flags and numbers, three 40-byte text fields covering 14-133, a
        /// 16-byte user name and password covering 134-165, and two DNS addresses covering 166-173.
        /// </summary>
        public const int DATALENGTH = 0xAE;

        /// <summary>
        /// Kept by reference; the array must hold startIndex + 174 bytes for every property to
        /// work.
        /// </summary>
        private readonly byte[] _data;
        private readonly int _startIndex;

        public ModemConfig(byte[] data, int startIndex)
        {
            _data = data;
            _startIndex = startIndex;
        }

        public bool EnableSendSMS
        {
            // Bit 0 of the first byte; EnableReceiveSMS shares the same byte at bit 1.
            get { return Utils.Utils.GetBit(_data[_startIndex], 0); }
            set
            {
                _data[_startIndex] = Utils.Utils.SetBit(_data[_startIndex], 0, value);
                OnPropertyChanged();
            }
        }
        public bool EnableReceiveSMS
        {
            get { return Utils.Utils.GetBit(_data[_startIndex], 1); }
            set
            {
                _data[_startIndex] = Utils.Utils.SetBit(_data[_startIndex], 1, value);
                OnPropertyChanged();
            }
        }
        public byte EnabledGPRS
        {
            // Single raw bytes at offsets 1, 2 and 3 are stored as given with no range check.
            get { return _data[_startIndex + 1]; }
            set
            {
                _data[_startIndex + 1] = value;
                OnPropertyChanged();
            }
        }
        public byte Authentication
        {
            get { return _data[_startIndex + 2]; }
            set
            {
                _data[_startIndex + 2] = value;
                OnPropertyChanged();
            }
        }
        public byte Encryption
        {

            get { return _data[_startIndex + 3]; }
            set
            {
                _data[_startIndex + 3] = value;
                OnPropertyChanged();
            }
        }
        public uint Timeout
        {
            // Read and written in BitConverter's machine byte order, as are Interval and Port.
            get { return BitConverter.ToUInt32(_data, _startIndex + 4); }
            set
            {
                BitConverter.GetBytes(value).CopyTo(_data, _startIndex + 4);
                OnPropertyChanged();
            }
        }
        public uint Interval
        {
            get { return BitConverter.ToUInt32(_data, _startIndex + 8); }
            set
            {
                BitConverter.GetBytes(value).CopyTo(_data, _startIndex + 8);
                OnPropertyChanged();
            }
        }
        public ushort Port
        {
            get { return BitConverter.ToUInt16(_data, _startIndex + 12); }
            set
            {
                BitConverter.GetBytes(value).CopyTo(_data, _startIndex + 12);
                OnPropertyChanged();
            }
        }
        public string Fqdn
        {
            get
            {
                var str = string.Empty;
                try
                {
                    int i;
                    // The scan stops at the first zero byte within the 40-byte field. If none is
                    // found all 40 bytes are decoded, and any exception, such as a buffer that is
                    // too short, yields an empty string.
                    for (i = 0; i < 40; i++)
                    {
                        if (_data[i + _startIndex + 14] == 0) break;
                    }
                    str = Encoding.Default.GetString(_data, _startIndex + 14, i);
                }
                catch { }
                return str;
            }
            set
            {
                // Truncation counts characters. The encoded bytes then go into a zeroed 40-byte
                // buffer, and the whole buffer is written, so bytes left from a longer previous
                // value are cleared and the getter finds the terminator.
                if (value.Length > 40) value = value.Substring(0, 40);
                var buf = new byte[40];
                var fqdn = Encoding.Default.GetBytes(value);
                Array.Copy(fqdn, 0, buf, 0, fqdn.Length);
                buf.CopyTo(_data, _startIndex + 14);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same scheme as Fqdn for the 40-byte field at offset 54.
        /// </summary>
        public string Apn
        {
            get
            {
                var str = string.Empty;
                try
                {
                    int i;
                    for (i = 0; i < 40; i++)
                    {
                        if (_data[i + _startIndex + 54] == 0) break;
                    }
                    str = Encoding.Default.GetString(_data, _startIndex + 54, i);
                }
                catch { }
                return str;
            }
            set
            {
                if (value.Length > 40) value = value.Substring(0, 40);
                var buf = new byte[40];
                var apn = Encoding.Default.GetBytes(value);
                Array.Copy(apn, 0, buf, 0, apn.Length);
                buf.CopyTo(_data, _startIndex + 54);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same scheme as Fqdn for the 40-byte field at offset 94.
        /// </summary>
        public string Domain
        {
            get
            {
                var str = string.Empty;
                try
                {
                    int i;
                    for (i = 0; i < 40; i++)
                    {
                        if (_data[i + _startIndex + 94] == 0) break;
                    }
                    str = Encoding.Default.GetString(_data, _startIndex + 94, i);
                }
                catch { }
                return str;
            }
            set
            {
                if (value.Length > 40) value = value.Substring(0, 40);
                var buf = new byte[40];
                var dom = Encoding.Default.GetBytes(value);
                Array.Copy(dom, 0, buf, 0, dom.Length);
                buf.CopyTo(_data, _startIndex + 94);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same scheme with a 16-byte field at offset 134. A 16-byte name fills the field with no
        /// terminating zero, which the getter's length limit still handles.
        /// </summary>
        public string UserName
        {
            get
            {
                var str = string.Empty;
                try
                {
                    int i;
                    for (i = 0; i < 16; i++)
                    {
                        if (_data[i + _startIndex + 134] == 0) break;
                    }
                    str = Encoding.Default.GetString(_data, _startIndex + 134, i);
                }
                catch { }
                return str;
            }
            set
            {
                if (value.Length > 16) value = value.Substring(0, 16);
                var buf = new byte[16];
                var name = Encoding.Default.GetBytes(value);
                Array.Copy(name, 0, buf, 0, name.Length);
                buf.CopyTo(_data, _startIndex + 134);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same scheme with the 16-byte field at offset 150.
        /// </summary>
        public string Password
        {
            get
            {
                var str = string.Empty;
                try
                {
                    int i;
                    for (i = 0; i < 16; i++)
                    {
                        if (_data[i + _startIndex + 150] == 0) break;
                    }
                    str = Encoding.Default.GetString(_data, _startIndex + 150, i);
                }
                catch { }
                return str;
            }
            set
            {
                if (value.Length > 16) value = value.Substring(0, 16);
                var buf = new byte[16];
                var pass = Encoding.Default.GetBytes(value);
                Array.Copy(pass, 0, buf, 0, pass.Length);
                buf.CopyTo(_data, _startIndex + 150);
                OnPropertyChanged();
            }
        }
        public IPAddress DNS1
        {
            get
            {
                var buf = new byte[4];
                Array.Copy(_data, _startIndex + 166, buf, 0, buf.Length);
                return new IPAddress(buf);
            }
            set
            {
                // Null is stored as four zero bytes; otherwise the first four bytes of the address
                // are copied.
                if (value == null)
                    Array.Copy(new byte[4], 0, _data, _startIndex + 166, 4);
                else
                    Array.Copy(value.GetAddressBytes(), 0, _data, _startIndex + 166, 4);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same as DNS1, using the last four bytes of the record at offset 170.
        /// </summary>
        public IPAddress DNS2
        {
            get
            {
                var buf = new byte[4];
                Array.Copy(_data, _startIndex + 170, buf, 0, buf.Length);
                return new IPAddress(buf);
            }
            set
            {
                if (value == null)
                    Array.Copy(new byte[4], 0, _data, _startIndex + 170, 4);
                else
                    Array.Copy(value.GetAddressBytes(), 0, _data, _startIndex + 170, 4);
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Raised after every setter, and CallerMemberName supplies the property name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
