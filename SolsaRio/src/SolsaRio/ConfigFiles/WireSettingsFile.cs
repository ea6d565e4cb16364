using SolsaRio.Configurations.AddressWires;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// Address wire settings: wire 1 goes to WIRE1, wire 2 to WIRE2; handler 0xFFFF, version 2.
    /// </summary>
    public sealed class WireSettingsFile : AbstractFile<WireSettings>
    {
        public override FileType FileType => FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => ConfigObject.WireNumber == 2 ? FileIDS.WIRE2 : FileIDS.WIRE1;

        public override ushort FileHID => 0xFFFF;

        public override ushort FileVersion => 2;

        public override string Description => FileID.GetString();

        public WireSettingsFile(WireSettings wireSettings) : base(wireSettings)
        {
        }

        public WireSettingsFile(byte[] data) : base(data)
        {
            // The wire number is not part of the data, so it comes from the stored file ID.
            ConfigObject.WireNumber = (byte)(base.FileID == FileIDS.WIRE2 ? 2 : 1);
        }
    }
}
