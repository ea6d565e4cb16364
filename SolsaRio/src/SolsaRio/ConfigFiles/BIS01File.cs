/*
 * Wraps a BIS01 network device as a version-1 data file. Its file ID, handler ID and description
 * are read from the wrapped object on each access, and both constructors pass to the base class.
 */
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Data;
using SolsaRio.Enums;
using System;

namespace SolsaRio.ConfigFiles
{
    class BIS01File : AbstractFile<BIS01>
    {
        public override FileType FileType => FileType.FILE_TYPE_DATA;
        public override UInt16 FileVersion => 1;
        public override FileIDS FileID => (FileIDS)ConfigObject.FileID;
        public override UInt16 FileHID => ConfigObject.HandlerID;
        public override string Description => ConfigObject.HID.ToString();

        public BIS01File(BIS01 hw) : base(hw)
        {
        }

        public BIS01File(byte[] data) : base(data)
        {
        }

    }
}
