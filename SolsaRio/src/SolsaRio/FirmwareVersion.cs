/*
 * Decodes a 16-byte firmware record into version, build, time and serial, and derives the device
 * type and display strings from the version.
 */
using System;
using SolsaRio.Configurations;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Utils;

namespace SolsaRio
{
    public struct FirmwareVersion
    {
        public string Name => BaseVersion.GetString();

        public uint Version { get; internal set; }

        /// <summary>
        /// The cast to byte comes before the shift, so only the low byte counts and its upper four
        /// bits give the type: Version 0x1234 gives byte 0x34, type value 3.
        /// </summary>
        public PPKType BaseVersion => (PPKType) ((byte) Version >> 4);

        public uint Build { get; internal set; }

        public DateTime Time { get; internal set; }

        public HID Serial { get; internal set; }

        public override string ToString()
        {
            return $"{BaseVersion.GetString()}; с/н {Serial?.SerialNumber}; сборка {Build}";
        }

        /// <summary>
        /// BitConverter reads in machine byte order and throws if data is shorter than 16 bytes;
        /// Time adds the stored seconds to the fixed epoch, so a stored 86400 lands one day after
        /// it.
        /// </summary>
        public FirmwareVersion(byte[] data)
        {
            // uint32_t Version;
            // Значения из BaseVersion_t
            Version = BitConverter.ToUInt32(data, 0);
            
            // uint32_t Build;
            // Номер збоки
            Build = BitConverter.ToUInt32(data, 4);
            
            // uint32_t Time;
            Time = new DateTime(2000, 1, 1).AddSeconds(BitConverter.ToUInt32(data, 8));
            
            // uint32_t Serial;
            Serial = new HID(BitConverter.ToUInt32(data, 12));
        }
    }
}
