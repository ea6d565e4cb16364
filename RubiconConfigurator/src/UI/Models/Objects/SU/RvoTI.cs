/*
 * Wraps a TI configuration under an RvoRS485 parent and exposes IsWaitReply as a bindable flag
 * over the CidMode settings of the config.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using System.Diagnostics;
    using Children;
    using SolsaRio.Configurations;
    using SolsaRio.Devices;
    using Shared.Helpers;
    using Shared.Properties;

    internal sealed class RvoTI : RvoSU
    {
        private SolsaRio.Devices.TI _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        /// <summary>
        /// The value is stored inverted: true here means NoHandShake is false in the config. The
        /// setter writes straight to the config and raises PropertyChanged itself, because there is
        /// no backing field for SetProperty to use.
        /// </summary>
        public bool IsWaitReply
        {
            get => !_cfg.CidMode.NoHandShake;
            set
            {
                _cfg.CidMode.NoHandShake = !value;
                RaisePropertyChanged();
            }
        }

        private readonly ComboBoxItem<ushort> _noFilter = new ComboBoxItem<ushort>(0, "Не фильтровать");

        public RvoTI(SolsaRio.Devices.TI cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            // A null or non-TI argument is replaced by a default TI.
            _cfg = cfg as SolsaRio.Devices.TI ?? new SolsaRio.Devices.TI();
        }

        protected override void GetHelp() => Process.Start(Notifications.HelpTI);
    }
}
