using System;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio;
using SolsaRio.Configurations;

namespace RubiconConfigurator.UI.Helpers.Extensions
{
    /// <summary>
    /// Lookups by panel ID, written as extensions on the ID; they go through TreeHelper.
    /// </summary>
    static class GuidExtensions
    {
        public static PPKVM GetPPK(this Guid ppkid) => TreeHelper.GetPPK(ppkid);

        public static HID GetHID(this Guid ppkid, RubiconVisualObjectBase selectedSu) => TreeHelper.GetHID(ppkid, selectedSu);
    }
}
