using SolsaRio.Configurations.RS485;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// A single fixed file, ID RS485_CONF, with handler 0xFFFF, version 1 and binary type; the
    /// data ends with the hardware IDs of the line devices.
    /// </summary>
    public sealed class RS485SettingsFile : AbstractFile<RS485Settings>
    {
        public override FileType FileType => FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => FileIDS.RS485_CONF;

        public override ushort FileHID => 0xFFFF;

        public override ushort FileVersion => 1;

        public override string Description => "Настройки RS485";

        public override byte[] FileData
        {
            get
            {
                // The device list is written into the settings before serializing, so the bytes
                // carry the current devices.
                ConfigObject.SetDataByDevices();
                return ConfigObject.GetData();
            }
            set => base.FileData = value;
        }

        public RS485SettingsFile(RS485Settings rs485) : base(rs485)
        {
        }

        public RS485SettingsFile(byte[] data) : base(data)
        {
        }
    }
}
