/*
 * Wraps the common settings object as the binary file CommonSettings with handler ID 0xFFFF.
 * FileVersion defaults to 2 but can be set, and both constructors pass straight to the base class.
 */
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    public class CommonSettingsFile : AbstractFile<CommonSettings>
    {
        public override Data.FileType FileType => Data.FileType.FILE_TYPE_BIN;

        public override ushort FileVersion { get; set; } = 2;

        public override FileIDS FileID => FileIDS.CommonSettings;
        public override ushort FileHID => 0xFFFF;
        public override string Description => "Настройки меню";

        public CommonSettingsFile(CommonSettings commonSettings) : base(commonSettings)
        {

        }

        public CommonSettingsFile(byte[] data) : base(data)
        {
        }
    }
}
