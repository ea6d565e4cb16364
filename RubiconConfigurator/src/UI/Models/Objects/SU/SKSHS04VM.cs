/*
 * Wraps an SKSHS04 configuration, creating a new SKSHS04 when CFG is null, then runs InitVersion
 * and UpdateNameInDictionary. Wires is never built here and stays null.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    internal sealed class SKSHS04VM : RvoSKSHSBase<SKSHS04>
    {
        private SKSHS04 _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
        {
            get => _cfg;
            protected set => SetProperty(ref _cfg, (SKSHS04)value);
        }

        public SKSHS04VM(SKSHS04 cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
            InitVersion();
            UpdateNameInDictionary();
        }

        private void init()
        {
            if (CFG == null)
            {
                CFG = new SKSHS04();
            }
        }

        /// <summary>
        /// Overrides the base type check and always opens the Device_SKSHS04 target.
        /// </summary>
        public override void GetHelp()
        {
            Process.Start(Notifications.Device_SKSHS04);
        }
    }
}
