/*
 * Wraps an IP device configuration as a data file. The object constructor takes FileID from the
 * device, using ID_IP_HARDWARE0_FILE + 1 when the device has none, and serializes the device into
 * FileData. The byte constructor parses the raw file and builds an IpPpk from the result.
 * FileVersion falls back to the overridable DefaultFileVersion while no version is set.
 */
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
	public partial class IpDeviceFile : AbstractFile<IpDeviceBase>
	{
		private FileType m_FileType;
		protected ushort m_FileVersion;
		public override ushort FileHID { get; set; } = (ushort) FileIDS.ID_IP_HARDWARE0_FILE;

		/// <summary>
		/// Constructor for data from server (hardware)
		/// </summary>
		/// <param name="hardware"></param>
		public IpDeviceFile(IpDeviceBase hardware)
		{
			ConfigObject = hardware;
			FileID = (FileIDS) (hardware.FileID == 0 ? (ushort) (FileIDS.ID_IP_HARDWARE0_FILE + 1) : hardware.FileID);
			FileData = ConfigObject.GetData();
		}

		/// <summary>
		/// Constructor for data to server (config)
		/// </summary>
		/// <param name="data"></param>
		public IpDeviceFile(byte[] data)
		{
			ParseRawData(data);
			// ParseRawData must run first so that FileData and FileID hold the parsed values. The
			// new object then takes over the file ID.
			ConfigObject = new IpPpk(FileData) {FileID = (ushort) FileID};
		}

		public virtual ushort DefaultFileVersion => 0x00;

		public override FileType FileType
		{
			get { return FileType.FILE_TYPE_DATA; }
			set { m_FileType = value; }
		}

		public override ushort FileVersion
		{
			get { return m_FileVersion == 0 ? DefaultFileVersion : m_FileVersion; }
			set { m_FileVersion = value; }
		}

		public override string Description => "Сетевое IP устройство";
	}
}
