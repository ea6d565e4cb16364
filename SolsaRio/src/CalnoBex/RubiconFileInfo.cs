/*
 * Holds the four 16-bit fields of an eight-byte file header: ID, version, size and CRC16. It is
 * built either from given values or from raw bytes read with BitConverter at offsets 0, 2, 4 and
 * 6.
 */
using System;

namespace CalnoBex
{
    public class RubiconFileInfo
    {
        public const int Length = 8;

        public ushort ID { get; private set; }
        public ushort Version { get; private set; }
        public ushort Size { get; private set; }
        public ushort CRC16 { get; private set; }

        public RubiconFileInfo(ushort id, ushort vers, ushort size, ushort crc)
        {
            ID = id;
            Version = vers;
            Size = size;
            CRC16 = crc;
        }

        internal RubiconFileInfo(byte[] data)
        {
            // Null or any length other than 8 returns early and leaves all four fields at zero.
            if ((data == null) || (data.Length != Length))
                return;

            ID = BitConverter.ToUInt16(data, 0);
            Version = BitConverter.ToUInt16(data, 2);
            Size = BitConverter.ToUInt16(data, 4);
            CRC16 = BitConverter.ToUInt16(data, 6);
        }
    }
}
