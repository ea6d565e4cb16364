/*
 * Holds only file header values for a file with no content: type, version, ID, handler ID, data
 * size and CRC. FileData is always empty, FileDataSize and CRC report the stored header fields,
 * and writes to FileDataSize or FileData are ignored.
 */
using SolsaRio.Configurations;
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Data;
using SolsaRio.Enums;
using System;

namespace SolsaRio.ConfigFiles
{
    public class Filepackable : AbstractFile<ConfigObjectBase>
    {
        //Файл-заготовка для Menu PPK.xml
        //  для последующего чтения из .xml
        public UInt16 HdrCRC { get; set; }
        public UInt16 HdrDatasize { get; set; }
        public override FileType FileType { get; set; }
        public override UInt16 FileVersion { get; set; }
        public override FileIDS FileID { get; set; }
        public override UInt16 FileHID { get; set; }

        public override UInt16 FileDataSize { get => HdrDatasize; set { return; } }

        public override byte[] FileData { get => new byte[0]; set { return; } }

        /// <summary>
        /// The ID is shown in lowercase hex, e.g. 0x70A1 appears as 70a1.
        /// </summary>
        public override string Description => "Файл 0x" + ((UInt16)FileID).ToString("x");

        public override UInt16 CRC { get => HdrCRC; }
    }
}
