using SolsaRio.Configurations.Scripts;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// One file per script: the file ID is the script ID (0x3001..0x37FF), handler 0x3000.
    /// </summary>
    public sealed class ScriptFile : AbstractFile<Script>
    {
        public override FileType FileType => FileType.FILE_TYPE_DATA;

        public override ushort FileHID => 0x3000;

        public override ushort FileVersion => 1;

        public override string Description => "Скрипт: " + ConfigObject.Name;

        public ScriptFile(Script script) : base(script)
        {
            FileID = (FileIDS)script.ID;
        }

        public ScriptFile(byte[] data) : base(data)
        {
            // The script ID is not part of its data, so it comes from the file ID.
            ConfigObject.ID = (ushort)FileID;
        }
    }
}
