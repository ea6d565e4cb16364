/*
 * Wraps a BISR device as a version-1 data file. Its file ID, handler ID and description are read
 * from the wrapped object on each access, and both constructors pass to the base class.
 */
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    class BISRFile : AbstractFile<BISR>
    {
        public override ushort FileVersion => 1;
        public override FileType FileType => FileType.FILE_TYPE_DATA;
        public override ushort FileHID => ConfigObject.HandlerID;
        public override string Description => ConfigObject.HID.ToString();
        public override FileIDS FileID => (FileIDS)ConfigObject.FileID;

        public BISRFile(BISR hw) : base(hw)
        {
        }

        public BISRFile(byte[] data) : base(data)
        {
        }
    }
}
