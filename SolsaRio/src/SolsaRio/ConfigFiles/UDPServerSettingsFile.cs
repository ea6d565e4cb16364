using SolsaRio.Configurations.UDP;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// A single fixed file, ID UDP_CONF, with handler 0xFFFF, version 1 and binary type.
    /// </summary>
    public sealed class UDPServerSettingsFile : AbstractFile<UDPServerSettings>
    {
        public override FileType FileType => FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => FileIDS.UDP_CONF;

        public override ushort FileHID => 0xFFFF;

        public override ushort FileVersion => 1;

        public override string Description => "Настройки UDP";

        public UDPServerSettingsFile(UDPServerSettings udp) : base(udp)
        {
        }

        public UDPServerSettingsFile(byte[] data) : base(data)
        {
        }
    }
}
