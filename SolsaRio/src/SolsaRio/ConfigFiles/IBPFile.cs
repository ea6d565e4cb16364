/*
 * Wraps an IBP device as a version-1 data file whose file ID and handler ID are read from the
 * wrapped object on each access.
 */
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;
using System;

namespace SolsaRio.ConfigFiles
{
    class IBPFile : AbstractFile<IBP>
    {
        public override FileType FileType => FileType.FILE_TYPE_DATA;
        public override ushort FileVersion => 1;
        public override FileIDS FileID => (FileIDS)ConfigObject.FileID;
        public override UInt16 FileHID => ConfigObject.HandlerID;
        public IBPFile(IBP hw) : base(hw)
        {
        }

        public IBPFile(byte[] data) : base(data)
        {
        }
    }
}
