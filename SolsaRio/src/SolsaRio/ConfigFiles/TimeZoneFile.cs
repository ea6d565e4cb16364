using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// One file per time zone: the file ID is 0x6200 plus the zone number, handler 0x6200.
    /// </summary>
    public sealed class TimeZoneFile : AbstractFile<TimeZone>
    {
        public override FileType FileType => FileType.FILE_TYPE_DATA;

        public override ushort FileHID => (ushort)FileIDS.CALENDAR_FILE;

        public override ushort FileVersion => 1;

        public override string Description => "Временная зона: " + ConfigObject.Name;

        public TimeZoneFile(TimeZone timeZone) : base(timeZone)
        {
            FileID = (FileIDS)timeZone.FileID;
        }

        public TimeZoneFile(byte[] data) : base(data)
        {
            // The zone number is not part of its data, so it comes from the file ID.
            ConfigObject.FileID = (ushort)FileID;
        }
    }
}
