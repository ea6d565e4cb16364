/*
 * Wraps a TI configuration. It offers an access-level filter list that begins with a fixed "no
 * filter" entry, level 0, followed by the levels TreeHelper returns for this PPK. IsWaitReply
 * presents the inverse of CidMode.NoHandShake.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using RubiconConfigurator.UI.Helpers;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Devices;
using static ResourceLibrary.Properties.Notifications;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Интерфейс Теплоинформатора
    /// </summary>
    internal sealed class TIVM : NetDeviceVM
    {
        /// <summary>
        /// A shared list with exactly one entry, level 0. It is only read through Take(1) and is
        /// never modified.
        /// </summary>
        private readonly static List<AccessLevel> _filters =
            new List<AccessLevel>
            {
                new AccessLevel(0)
                {
                    Name = "Не фильтровать"
                }
            };

        private TI _cfg;

        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG
        {
            get => _cfg;
            protected set => SetProperty(ref _cfg, (TI)value);
        }

        public IEnumerable<AccessLevel> AccessLevelFilters
        {
            get
            {
                // Take(1).ToList() copies the entry into a new list, so AddRange cannot grow the
                // shared _filters. For PPK levels [L1, L2] the result is [level 0, L1, L2].
                var ret = _filters.Take(1).ToList();
                ret.AddRange(TreeHelper.GetAccessLevels(PPKId));
                return ret;
            }
        }

        public bool IsWaitReply
        {
            // Inverted flag: setting IsWaitReply to true stores NoHandShake = false, and setting
            // it to false stores true.
            get => !_cfg.CidMode.NoHandShake;
            set
            {
                _cfg.CidMode.NoHandShake = !value;
                RaisePropertyChanged(nameof(IsWaitReply));
            }
        }

        public TIVM(TI cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            UpdateNameInDictionary();
        }

        public override void GetHelp()
        {
            Process.Start(HelpTI);
        }
    }
}
