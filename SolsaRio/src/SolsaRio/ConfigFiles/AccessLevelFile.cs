/*
 * Stores one access level as a binary file whose file ID carries the level number.
 * AccessLevel.FileID is 0x6000 | ID, and the byte-array paths here recover ID from the low bits of
 * FileID, so ID 3 maps to file 0x6003 and back.
 */
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    public sealed class AccessLevelFile : AbstractFile<AccessLevel>
    {
        public override Data.FileType FileType => Data.FileType.FILE_TYPE_BIN;

        public override ushort FileVersion => 1;

        public override string Description => "Уровень доступа " + ConfigObject.Name;

        public override byte[] FileData
        {
            get
            {
                return base.FileData;
            }
            set
            {
                base.FileData = value;
                // The byte cast keeps only the low byte, so the OR with 0x6000 drops out: FileID
                // 0x6003 gives ID 3.
                ConfigObject.ID = (byte) ((ushort) FileID | 0x6000);
            }
        }

        public AccessLevelFile (byte[] data): base (data)
        {
            // Masking with 0xF keeps the low four bits, e.g. 0x6003 gives 3.
            ConfigObject.ID = (byte) ((ushort) FileID & 0xF);
        }

        public AccessLevelFile(AccessLevel al): base(al)
        {
            FileDataSize = (ushort) FileData.Length;
            // The file ID comes from the level itself, 0x6000 | ID.
            FileID = (FileIDS) (ConfigObject.FileID);
        }
    }
}
