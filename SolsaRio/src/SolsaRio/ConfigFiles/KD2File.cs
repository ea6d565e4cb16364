/*
 * Wraps a KD2 device as a version-1 data file whose file ID and handler ID are read from the
 * wrapped object on each access.
 */
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    class KD2File : AbstractFile<KD2>
    {
        public override ushort FileVersion => 1;
        public override FileType FileType => FileType.FILE_TYPE_DATA;
        public override FileIDS FileID => (FileIDS)ConfigObject.FileID;
        public override ushort FileHID => ConfigObject.HandlerID;

        public KD2File(KD2 kd2) : base(kd2)
        {
        }

        public KD2File(byte[] data) : base(data)
        {
        }
    }
}
