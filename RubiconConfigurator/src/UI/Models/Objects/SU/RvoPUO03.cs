/*
 * Wraps a PU03 configuration under an RvoRS485 parent, and Init also resets the users and
 * accessLevels option lists. GetHelp chooses its help entry from the device type reported by CFG,
 * so one class serves both PUO03 variants.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using System.Collections.Generic;
    using SolsaRio.Configurations;
    using Shared.Helpers;
    using SolsaRio.Devices;
    using Shared.Properties;
    using System.Diagnostics;
    using SolsaRio.Enums;

    internal sealed class RvoPUO03 : RvoSU
    {
        private SolsaRio.Devices.PU03 _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoPUO03(SolsaRio.Devices.PU03 cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            _cfg = cfg as SolsaRio.Devices.PU03 ?? new SolsaRio.Devices.PU03();

            // Both lists are rebuilt with exactly one entry, whose value is 0, and any earlier
            // contents are discarded.
            users = new List<ComboBoxItem<ushort>>
            {
                new ComboBoxItem<ushort>(0, "Не применять"),
            };

            accessLevels = new List<ComboBoxItem<ushort>>
            {
                new ComboBoxItem<ushort>(0, "Не применять"),
            };
        }

        protected override void GetHelp()
        {
            string uri = string.Empty;
            // Only PUO03 and PUO03r select a help entry; for any other type, uri is still
            // string.Empty when it reaches Process.Start.
            switch (CFG.Type)
            {
                case NetDevType.PUO03:
                    uri = Notifications.HelpPUO03;
                    break;
                case NetDevType.PUO03r:
                    uri = Notifications.HelpPUO03r;
                    break;
            }
            Process.Start(uri);
        }
    }
}
