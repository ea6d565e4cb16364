/*
 * Wraps an AISettings object as a binary config file with the fixed file ID AI_CONF, handler ID
 * 0xFFFF and a fixed description; both constructors pass straight to the base class, either the
 * object or raw bytes.
 */
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    public sealed class AISettingsFile : AbstractFile<AISettings>
    {
        public override Data.FileType FileType => Data.FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => FileIDS.AI_CONF;
        public override ushort FileHID => 0xFFFF;
        public override string Description => "Настройки адресных шлейфов";
        

        public AISettingsFile(AISettings aiSettings) : base(aiSettings)
        {
            
        }

        public AISettingsFile(byte[] data) : base(data)
        {
        }
    }
}
