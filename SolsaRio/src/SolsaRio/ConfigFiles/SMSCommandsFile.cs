using SolsaRio.Configurations.SMS;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// A single fixed file, ID SMS_FILE, with handler 0xFFFF, version 1 and binary type.
    /// </summary>
    public sealed class SMSCommandsFile : AbstractFile<SMSCommands>
    {
        public override FileType FileType => FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => FileIDS.SMS_FILE;

        public override ushort FileHID => 0xFFFF;

        public override ushort FileVersion => 1;

        public override string Description => "Настройки СМС команд";

        public SMSCommandsFile(SMSCommands sms) : base(sms)
        {
        }

        public SMSCommandsFile(byte[] data) : base(data)
        {
        }
    }
}
