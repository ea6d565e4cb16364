/*
 * Wraps an SKIU01 configuration. Construction creates an empty SKIU01 if none was given, loads its
 * relays, runs InitVersion and updates the name. ApplyChanges writes relays back through
 * SaveRelays and does nothing else.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
	/// <summary>
	/// Интерфейс блока СКИУ
	/// </summary>
	internal sealed class SKIU01VM : NetDeviceVM
	{
		public SKIU01VM(SKIU01 cfg, System.Guid ppkid) : base(cfg, ppkid)
		{
			init();
		}

		private void init()
		{
			// A null configuration is replaced by a new SKIU01 before LoadRelays, so the cast and
			// the call that follow have an object to act on.
			if (CFG == null)
			{
				CFG = new SKIU01();
			}
			((SKIU01)CFG).LoadRelays();
			InitVersion();
			UpdateNameInDictionary();
		}

		public override void ApplyChanges()
		{
			((SKIU01)CFG).SaveRelays();
		}

		public override void GetHelp()
		{
			Process.Start(Notifications.HelpSKIU01);
		}
	}
}
