using SolsaRio.RequestStructs;

namespace RubiconConfigurator.UI.Helpers
{
	/// <summary>
	/// Version of a line device as the editor shows it: serial number, program, boot-code and
	/// hardware versions.
	/// </summary>
	public class SUVersionView
	{
		public SUVersionView(SUVersion version)
		{
			SerialNumber = version.SN.ToString();
			AppVersion = version.AppVersion.ToString();
			BootVersion = version.BootVersion.ToString();
			HardVersion = version.HardVersion.ToString();
		}

		public string SerialNumber { get; }

		public string AppVersion { get; }

		public string BootVersion { get; }

		public string HardVersion { get; }

		public override string ToString()
		{
			return $"с/н {SerialNumber}; ПО {AppVersion}; загрузчик {BootVersion}; оборудование {HardVersion}";
		}
	}
}
