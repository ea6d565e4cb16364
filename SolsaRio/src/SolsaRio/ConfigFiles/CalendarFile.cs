/*
 * Wraps a Calendar as a binary file with the fixed ID CALENDAR_FILE and handler ID 0xFFFF.
 * FileVersion starts at 1 but can be set.
 */
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    public sealed class CalendarFile : AbstractFile<Calendar>
    {
        public override FileType FileType => FileType.FILE_TYPE_BIN;

        public override ushort FileVersion { get; set; } = 1;

        public override FileIDS FileID => FileIDS.CALENDAR_FILE;
        public override ushort FileHID => 0xFFFF;
        public override string Description => "Календарь";

        public CalendarFile(byte[] data): base (data)
        {

        }

        public CalendarFile(Calendar cal) : base(cal)
        {
            // FileDataSize is taken from a separate GetData call on the calendar at construction.
            FileDataSize = (ushort) ConfigObject.GetData().Length;
        }
    }
}
