/*
 * Wraps an SKIU02 configuration held in a typed _cfg field. Construction falls back to a new
 * SKIU02 when _cfg is null, loads relays, runs InitVersion and then updates the name. ApplyChanges
 * only saves relays, and GetHelp opens the SKIU02 help target.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Описывает интерфейс блока СКИУ
    /// </summary>
    internal class SKIU02VM : NetDeviceVM
    {
        private SKIU02 _cfg;

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
        {
            get => _cfg;
            // Assigning CFG casts to SKIU02, which throws for other device types, and goes through
            // SetProperty, which handles the change notification.
            protected set => SetProperty(ref _cfg, (SKIU02)value);
        }

        public SKIU02VM(SKIU02 cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            // This assigns the field directly, so the fallback object does not go through the CFG
            // setter.
            if (_cfg == null) _cfg = new SKIU02();
            _cfg.LoadRelays();
            InitVersion();
            UpdateNameInDictionary();
        }

        public override void ApplyChanges()
        {
            _cfg.SaveRelays();
        }

        public override void GetHelp()
        {
            Process.Start(Notifications.HelpSKIU02);
        }
    }
}
