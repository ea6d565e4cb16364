using SolsaRio.Configurations.Periphery;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// A single fixed file, ID PERIPHERY_CONF, with handler 0xFFFF, version 1 and binary type.
    /// </summary>
    public sealed class PeripheryConfFile : AbstractFile<PeripheryConf>
    {
        public override FileType FileType => FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => FileIDS.PERIPHERY_CONF;

        public override ushort FileHID => 0xFFFF;

        public override ushort FileVersion => 1;

        public override string Description => "Настройки периферии";

        public PeripheryConfFile(PeripheryConf periphery) : base(periphery)
        {
        }

        public PeripheryConfFile(byte[] data) : base(data)
        {
        }
    }
}
