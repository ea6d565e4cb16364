/*
 * Wraps a PUO03r configuration and offers the base access levels with _empty added at the front.
 */
using System.Collections.Generic;
using ResourceLibrary.Utils;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    /// <summary>
    /// Описывает интерфейс ПУ-03Р
    /// </summary>
    internal sealed class PU03rVM : NetDeviceVM
    {
        private List<ComboBoxItem<ushort>> _accessLevels;

        public override IEnumerable<ComboBoxItem<ushort>> AccessLevels
        {
            get
            {
                // Every read builds a new list from the base levels and inserts _empty at index 0.
                // For example, base levels [A, B] give [_empty, A, B].
                _accessLevels = new List<ComboBoxItem<ushort>>(base.AccessLevels);
                _accessLevels.Insert(0, _empty);
                return _accessLevels;
            }
        }

        public PU03rVM(PUO03r cfg, System.Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }

        private void init()
        {
            UpdateNameInDictionary();
        }
    }
}
