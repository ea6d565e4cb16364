/*
 * Specializes the IP device file for IpPpk with a fixed version of 1. An object with no file ID
 * gets 0x7001, and the byte-array path copies the file ID back into the parsed object.
 */
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    public sealed class IpPpkFile : IpDeviceFile<IpPpk>
    {
        public override ushort FileVersion => 1;

        public IpPpkFile(IpPpk ppk) : base(ppk)
        {
            FileID = (FileIDS) (ppk.FileID == 0 ? 0x7001 : ppk.FileID);
        }

        public IpPpkFile(byte[] data) : base(data)
        {
            ConfigObject.FileID = (ushort)FileID;
        }
    }
}
