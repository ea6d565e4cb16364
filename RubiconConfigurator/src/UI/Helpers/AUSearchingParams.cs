/*
 * Carries the inputs for one search: device name, HID, wire number, an open device connection and
 * the AU numbers already present.
 */
using System.Collections.Generic;
using SolsaRio;
using SolsaRio.Configurations;

namespace RubiconConfigurator.UI.Helpers
{
	public class AUSearchingParams
	{
		public string DeviceName { get; set; }
		public HID HID { get; set; }
		public byte WireNumber { get; set; }
		public IDeviceConnection Connection { get; set; }

		public IEnumerable<uint> ExistAUs { get; set; }
	}
}
