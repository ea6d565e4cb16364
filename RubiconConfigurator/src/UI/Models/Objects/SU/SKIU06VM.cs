/*
 * Wraps an SKIU06 configuration. The constructor runs InitVersion, saves relays, and then updates
 * the name. ApplyChanges calls SaveRelays, and GetHelp opens the SKIU06 help target.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
	internal sealed class SKIU06VM : NetDeviceVM
	{
		private SKIU06 _cfg;
		public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
		{
			get => _cfg;
			protected set => SetProperty(ref _cfg, (SKIU06)value);
		}

		public SKIU06VM(SKIU06 cfg, System.Guid ppkid) : base(cfg, ppkid)
		{
			init();
			_cfg.SaveRelays();
			UpdateNameInDictionary();
		}

		private void init()
		{
			InitVersion();
		}

		public override void ApplyChanges()
		{
			_cfg.SaveRelays();
		}

		public override void GetHelp()
		{
			Process.Start(Notifications.HelpSKIU06);
		}
	}
}
