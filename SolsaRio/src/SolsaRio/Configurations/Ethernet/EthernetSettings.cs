/*
 * Presents fixed-size configuration records as typed properties that read and write a byte buffer
 * at a given start index. Values are never cached: each getter decodes bytes on demand, and each
 * setter encodes them back at a fixed offset. WebSettings keeps its own array reference, while
 * EthernetSettings works on its base class's Data buffer. Multi-byte fields use BitConverter, so
 * they follow the platform's byte order.
 */
using System;
using SolsaRio.Enums;

namespace SolsaRio.Configurations.Ethernet
{
    public sealed class WebSettings
    {
        /// <summary>
        /// Record size in bytes: Port occupies offsets 0–1 and a reserved ushort occupies 2–3.
        /// </summary>
        internal const int DATALENGTH = 4;
        public const ushort WEB_DEFAULT_PORT = 80;

        private readonly byte[] _data;
        private readonly int _startIndex;

        /// <summary>
        /// Nothing is checked here. A startIndex leaving fewer than DATALENGTH bytes fails only
        /// later, when a property access throws from BitConverter or CopyTo.
        /// </summary>
        public WebSettings(byte[] data, int startIndex)
        {
            _data = data;
            _startIndex = startIndex;
        }

        public ushort Port
        {
            get { return BitConverter.ToUInt16(_data, _startIndex); }
            set { BitConverter.GetBytes(value).CopyTo(_data, _startIndex); }
        }

        private ushort Rezerv
        {
            get { return BitConverter.ToUInt16(_data, _startIndex + 2); }
            set { BitConverter.GetBytes(value).CopyTo(_data, _startIndex + 2); }
        }
    }

    public sealed class EthernetSettings : ConfigObjectBase
    {
        /// <summary>
        /// Record layout: Port 0–1, Authentication 2, Encryption 3, Transport 4, MaxSession 5,
        /// bytes 6–7 untouched by any property, Timeout 8–11, Interval 12–15.
        /// </summary>
        internal const int DATALENGTH = 16;

        public const ushort SERVER_DEFAULT_PORT = 2000;
        public const uint SERVER_DEFAULT_TIMEOUT = 10000;
        public const uint SERVER_DEFAULT_INTERVAL = 100;
        public const byte SERVER_DEFAULT_MAXSESSIONS = 4;

        private readonly int _startIndex;
        private readonly ushort Rezerv;
        public EthernetSettings(byte[] data, int startIndex)
            : base(data)
        {
            _startIndex = startIndex;
        }

        public ushort Port
        {
            get { return BitConverter.ToUInt16(Data, _startIndex); }
            set { BitConverter.GetBytes(value).CopyTo(Data, _startIndex); }
        }
        public AuthenticationType Authentication
        {
            // Each enum is stored as a single byte, so the cast keeps only the low byte on write.
            get { return (AuthenticationType)Data[_startIndex + 2]; }
            set { Data[_startIndex + 2] = (byte)value; }
        }
        public EncryptionType Encryption
        {
            get { return (EncryptionType)Data[_startIndex + 3]; }
            set { Data[_startIndex + 3] = (byte)value; }
        }
        public TransportProtocol Transport
        {
            get { return (TransportProtocol)Data[_startIndex + 4]; }
            set { Data[_startIndex + 4] = (byte)value; }
        }
        public byte MaxSession
        {
            get { return Data[_startIndex + 5]; }
            set { Data[_startIndex + 5] = value; }
        }
        public uint Timeout
        {
            // For example, Timeout = 10000 (0x2710) is stored as bytes 10 27 00 00 at offset 8 on
            // a little-endian machine.
            get { return BitConverter.ToUInt32(Data, _startIndex + 8); }
            set { BitConverter.GetBytes(value).CopyTo(Data, _startIndex + 8); }
        }
        public uint Interval
        {
            get { return BitConverter.ToUInt32(Data, _startIndex + 12); }
            set { BitConverter.GetBytes(value).CopyTo(Data, _startIndex + 12); }
        }
    }
}
