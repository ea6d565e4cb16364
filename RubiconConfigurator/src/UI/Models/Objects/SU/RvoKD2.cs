/*
 * Wraps a KD2 configuration under an RvoRS485 parent. Init keeps the given KD2 or a default one,
 * runs InitVersion, and then announces a change to CFG.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Configurations.Devices.NetDevices;
    using SolsaRio.Devices;
    using Shared.Properties;
    using System.Diagnostics;

    internal class RvoKD2 : RvoSU
    {
        private SolsaRio.Devices.KD2 _cfg;
        public override NetDevice CFG => _cfg;

        public RvoKD2(KD2 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Devices.KD2 ?? new SolsaRio.Devices.KD2();

            InitVersion();

            // CFG is computed from _cfg and has no setter of its own, so bound views re-read it
            // only when this notification is raised.
            RaisePropertyChanged(nameof(CFG));
        }

        protected override void GetHelp() => Process.Start(Notifications.HelpKD2);
    }
}
