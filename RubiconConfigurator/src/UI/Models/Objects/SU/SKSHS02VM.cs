/*
 * Wraps an SKSHS02 configuration, creating a new SKSHS02 when CFG is null, then runs InitVersion
 * and UpdateNameInDictionary. It never calls InitWires, so Wires stays null.
 */
using System.Diagnostics;
using ResourceLibrary.Properties;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    internal sealed class SKSHS02VM : RvoSKSHSBase<SKSHS02>
    {
        private SKSHS02 _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
        {
            get => _cfg;
            protected set => SetProperty(ref _cfg, (SKSHS02)value);
        }

        public SKSHS02VM(SKSHS02 cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
            InitVersion();
            UpdateNameInDictionary();
        }

        private void init()
        {
            if (CFG == null)
            {
                CFG = new SKSHS02();
            }
        }

        /// <summary>
        /// Overrides the base type check and always opens the Device_SKSHS02 target.
        /// </summary>
        public override void GetHelp()
        {
            Process.Start(Notifications.Device_SKSHS02);
        }
    }
}
