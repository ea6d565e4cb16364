/*
 * Maps a 64-byte remote-server record onto typed properties over the base class's Data buffer,
 * decoding on every get and encoding on every set. Numbers go through BitConverter in platform
 * byte order, enums are stored as raw bytes or a ushort, and the host name is a zero-padded
 * 40-byte text field. The two DNS servers are stored as four-byte IPv4 addresses.
 */
using System;
using System.Net;
using System.Text;
using SolsaRio.Enums;

namespace SolsaRio.Configurations.Ethernet
{
    public sealed class RemoteServerSettings : ConfigObjectBase
    {
        /// <summary>
        /// Record layout: Enabled 0–1, Port 2–3, Authentication 4, Encryption 5, bytes 6–7 unused
        /// by any property, Timeout 8–11, Interval 12–15, Fqdn 16–55, DNS1 56–59, DNS2 60–63.
        /// </summary>
        internal const int DATALENGTH = 64;

        public const ushort CLIENT_DEFAULT_PORT = 14000;
        public const uint CLIENT_DEFAULT_TIMEOUT = 30000;
        public const uint CLIENT_DEFAULT_INTERVAL = 0;
        public const string CLIENT_DEFAULT_DNS = "0.0.0.0";

        private readonly int _startIndex;
        private readonly ushort rezerv;

        public WorkMode Enabled
        {
            get { return (WorkMode)BitConverter.ToUInt16(Data, _startIndex); }
            set { BitConverter.GetBytes((ushort)value).CopyTo(Data, _startIndex); }
        }

        public ushort Port
        {
            get { return BitConverter.ToUInt16(Data, _startIndex + 2); }
            set { BitConverter.GetBytes(value).CopyTo(Data, _startIndex + 2); }
        }

        public AuthenticationType Authentication
        {
            get { return (AuthenticationType)Data[_startIndex + 4]; }
            set { Data[_startIndex + 4] = (byte)value; }
        }

        public EncryptionType Encryption
        {
            get { return (EncryptionType)Data[_startIndex + 5]; }
            set { Data[_startIndex + 5] = (byte)value; }
        }

        public uint Timeout
        {
            get { return BitConverter.ToUInt32(Data, _startIndex + 8); }
            set { BitConverter.GetBytes(value).CopyTo(Data, _startIndex + 8); }
        }

        public uint Interval
        {
            get { return BitConverter.ToUInt32(Data, _startIndex + 12); }
            set { BitConverter.GetBytes(value).CopyTo(Data, _startIndex + 12); }
        }

        public string Fqdn
        {
            get
            {
                var result = string.Empty;
                // Any exception while reading, such as a buffer that is too short, is swallowed
                // and the getter returns the empty string.
                try
                {
                    var i = 0;
                    // The length is the offset of the first zero byte within the 40-byte field, or
                    // 40 if there is none; for example, the bytes 'a', 'b', 0 give i = 2.
                    for (; i < 40; i++)
                    {
                        if (Data[i + _startIndex + 16] == 0)
                        {
                            break;
                        }
                    }

                    result = Encoding.Default.GetString(Data, _startIndex + 16, i);
                }
                catch { }
                return result;
            }
            set
            {
                if (value.Length > 40)
                { value = value.Substring(0, 40); }

                // Writing a freshly zeroed 40-byte array clears leftovers from a longer earlier
                // name and provides the terminator the getter stops at.
                var fqdnBytes = new byte[40];
                var vData = Encoding.Default.GetBytes(value);
                Array.Copy(vData, 0, fqdnBytes, 0, vData.Length);
                fqdnBytes.CopyTo(Data, _startIndex + 16);
            }
        }

        public IPAddress DNS1
        {
            get
            {
                var addressBytes = new byte[4];

                Array.Copy(Data, _startIndex + 56, addressBytes, 0, addressBytes.Length);
                return new IPAddress(addressBytes);
            }
            // Only four address bytes are copied, so the value is expected to be IPv4, and a null
            // value throws.
            set { Array.Copy(value.GetAddressBytes(), 0, Data, _startIndex + 56, 4); }
        }
        public IPAddress DNS2
        {
            get
            {
                var addressBytes = new byte[4];

                Array.Copy(Data, _startIndex + 60, addressBytes, 0, addressBytes.Length);
                return new IPAddress(addressBytes);
            }
            set { Array.Copy(value.GetAddressBytes(), 0, Data, _startIndex + 60, 4); }
        }

        public RemoteServerSettings(byte[] data, int startIndex)
            : base(data)
        {
            _startIndex = startIndex;
        }
    }
}
