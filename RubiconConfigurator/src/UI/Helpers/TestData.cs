/*
 * Fixed sample values: eight found devices, one PPK_E panel built with 552, an empty
 * unsaved-object list and IsSearching false.
 */
using System.Collections.Generic;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace RubiconConfigurator.UI.Helpers
{
    class TestData
    {

        /// <summary>
        /// Each read builds new SNIDElement instances, so IsSelected changes made through one read
        /// are lost on the next.
        /// </summary>
        public IEnumerable<SNIDElement> FindedAUDevices => new[]
        {
            new SNIDElement(new SNID(2036, 0x1), false),
            new SNIDElement(new SNID(336, 0x05), false),
            new SNIDElement(new SNID(56, 0x10), false),
            new SNIDElement(new SNID(2576, 0x52), false),
            new SNIDElement(new SNID(526, 0x7d), false),
            new SNIDElement(new SNID(426, 0x7b), false),
            new SNIDElement(new SNID(235, 0x8e), false),
            new SNIDElement(new SNID(1029, 0xa0), false)
        };

        public List<PPKVM> PPKs => new List<PPKVM>
        {
            new PPKVM(552, PPKType.PPK_E)
        };

        public List<Models.RubiconVisualObjectBase> UnsavedObjects => new List<Models.RubiconVisualObjectBase>();
        public bool IsSearching { get; set; } = false;

    }
}
