/*
 * Version-1 data file for an SKIU01; reading FileID, FileHID or Description needs ConfigObject, as
 * each comes from the device.
 */
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    class SKIU01File : AbstractFile<SKIU01>
    {
        public override ushort FileVersion => 1;
        public override FileType FileType => FileType.FILE_TYPE_DATA;
        public override FileIDS FileID => (FileIDS)ConfigObject.FileID;
        public override ushort FileHID => ConfigObject.HandlerID;
        public override string Description => ConfigObject.HID.ToString();

        public SKIU01File(SKIU01 hw) : base(hw)
        {
        }

        /// <summary>
        /// For example, a header ID of 0x1234, read through base.FileID, becomes the device's
        /// FileID, which the override then returns.
        /// </summary>
        public SKIU01File(byte[] data) : base(data)
        {
            // The device takes the ID stored in the header.
            ConfigObject.FileID = (ushort)base.FileID;
        }
    }
}
