/*
 * Wraps a PPK configuration, calls UpdateNameInDictionary on construction, and keeps its two wire
 * view models as children once InitWires supplies them.
 */
using System.Collections.Generic;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Описывает интерфейс прибора ППК
    /// </summary>
    internal class NetPPKVM : NetDeviceVM
    {
        /// <summary>
        /// Первый шлейф
        /// </summary>
        public WireVM Wire1 {get; set; }

        /// <summary>
        /// Второй шлейф
        /// </summary>
        public WireVM Wire2 { get; set; }

        /// <summary>
        /// Дочерние модели
        /// </summary>
        public IEnumerable<RubiconVisualObjectBase> Children { get; private set; }

        public NetPPKVM(PPK cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        /// <summary>
        /// Children becomes a two-element array of exactly the wires passed in. Until this is
        /// called, Children is null. Wire1 and Wire2 are not set here.
        /// </summary>
        public void InitWires(WireVM wire1, WireVM wire2)
        {
            Children = new[]{wire1, wire2};
        }

        private void init()
        {
            UpdateNameInDictionary();
        }
    }
}
