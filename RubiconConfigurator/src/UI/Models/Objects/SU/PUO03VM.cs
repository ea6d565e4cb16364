/*
 * Wraps a PU03 configuration. AccessLevels returns the base levels with _empty prepended, rebuilt
 * on every read. GetHelp chooses a help target from the configured device type.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ResourceLibrary.Properties;
using ResourceLibrary.Utils;
using SolsaRio.Devices;
using SolsaRio.Enums;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Описывает интерфейс модуля ПУ-03
    /// </summary>
    internal sealed class PUO03VM : NetDeviceVM
    {
        private List<ComboBoxItem<ushort>> _accessLevels;

        public override IEnumerable<ComboBoxItem<ushort>> AccessLevels
        {
            get
            {
                _accessLevels = new List<ComboBoxItem<ushort>>(base.AccessLevels);
                _accessLevels.Insert(0, _empty);
                return _accessLevels;
            }
        }

        public PUO03VM(PU03 cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            UpdateNameInDictionary();
        }

        public override void GetHelp()
        {
            var path = string.Empty;

            // NetDevType.PUO3 maps to HelpPUO03 and PUO3R maps to HelpPUO03r. Any other type
            // leaves path as string.Empty, and that value still reaches Process.Start.
            switch (CFG.Type)
            {
	            case NetDevType.PUO3:
		            path = Notifications.HelpPUO03;
		            break;
	            case NetDevType.PUO3R:
		            path = Notifications.HelpPUO03r;
		            break;
            }
            Process.Start(path);
        }
    }
}
