/*
 * Represents a PPK configuration as a device on an RvoRS485 line and marks the node as having
 * children.
 */
namespace RubiconConfigurator.UI.Models.Objects.SU
{
    using SolsaRio.Configurations;
    using SolsaRio.Devices;
    using SolsaRio.Enums;

    internal class RvoNetPPK : RvoSU
    {
        private PPK _cfg;
        public override SolsaRio.Configurations.Devices.NetDevices.NetDevice CFG => _cfg;

        public RvoNetPPK(ConfigObjectBase cfg, RvoRS485 parent) : base(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        protected sealed override void Init(ConfigObjectBase cfg = null)
        {
            HasChildren = true;
            // The constructor accepts any ConfigObjectBase; anything that is not a PPK is replaced
            // by a new PPK of type USR7.
            PPK ppk = cfg as PPK ?? new PPK(PPKType.USR7);
            _cfg = ppk;
        }
    }
}
