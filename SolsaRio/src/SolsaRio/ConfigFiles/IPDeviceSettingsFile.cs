/*
 * Wraps the Ethernet settings object as the version-1 binary file IP_CONF with handler ID 0xFFFF;
 * both constructors pass straight to the base class.
 */
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    public class IPDeviceSettingsFile : AbstractFile<IPDeviceSettings>
    {
        public override Data.FileType FileType => Data.FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => FileIDS.IP_CONF;

        public override ushort FileHID => 0xFFFF;

        public override ushort FileVersion => 1;

        public override string Description => "Настройки Ethernet";

        public IPDeviceSettingsFile(IPDeviceSettings ip) : base(ip)
        {

        }

        public IPDeviceSettingsFile(byte[] data) : base(data)
        {
        }
    }
}
