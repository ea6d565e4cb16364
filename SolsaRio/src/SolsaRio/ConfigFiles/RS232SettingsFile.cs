using SolsaRio.Configurations.RS232;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// A single fixed file, ID RS232CONF, with handler 0xFFFF, version 1 and binary type.
    /// </summary>
    public sealed class RS232SettingsFile : AbstractFile<RS232Settings>
    {
        public override FileType FileType => FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => FileIDS.RS232CONF;

        public override ushort FileHID => 0xFFFF;

        public override ushort FileVersion => 1;

        public override string Description => "Настройки RS232";

        public RS232SettingsFile(RS232Settings rs232) : base(rs232)
        {
        }

        public RS232SettingsFile(byte[] data) : base(data)
        {
        }
    }
}
