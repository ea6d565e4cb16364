/*
 * Base class for device nodes whose settings include a list of wires, each shown as an SKSHSWire.
 * Subclasses call InitWires from their Init to create the list, and they override CFG with their
 * own config. GetHelp picks its help entry from the runtime subclass.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using Children;
    using Helpers;
    using SolsaRio.Configurations.Devices.NetDevices;
    using Shared.Properties;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    internal abstract class RvoSKSHSBase : RvoSU
    {
        #region Fileds

        private List<SKSHSWire> _wires;

        #endregion

        #region Props

        public override NetDevice CFG { get; }

        public List<SKSHSWire> Wires
        {
            get => _wires;
            set => SetProperty(ref _wires, value);
        }

        #endregion

        #region Constructors

        protected RvoSKSHSBase(RvoRS485 parent) : base(parent)
        {
        }

        #endregion

        #region Methods

        protected void InitWires(int wireCount)
        {
            // Replaces the whole list and raises a change notification. It creates wireCount
            // wires, named with a fixed label followed by a number counting from 1; a count of 0
            // gives an empty list.
            Wires = Enumerable.Range(1, wireCount).Select(w => new SKSHSWire { WireName = $"Шлейф {w}" }).ToList();
        }

        #endregion

        #region Overrides

        protected override void GetHelp()
        {
            string uri;
            // Any type other than RvoSKSHS01 or RvoSKSHS16 reaches Process.Start with an empty
            // string.
            switch (this)
            {
                case RvoSKSHS01 _:
                    uri = Notifications.HelpSKSHS01;
                    break;

                case RvoSKSHS16 _:
                    uri = Notifications.HelpSKSHS16;
                    break;

                default:
                    uri = string.Empty;
                    break;
            }
            Process.Start(uri);
        }
        #endregion

    }
}
