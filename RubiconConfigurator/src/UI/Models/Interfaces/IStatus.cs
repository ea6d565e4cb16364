/*
 * Implementers can show a collection of RequestedStatus values and later reset what they show.
 */
using System.Collections.Generic;
using RequestStructs;
using SolsaRio;
using SolsaRio.Configurations.Areas;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Models.Interfaces
{
    public interface IStatus
    {
        void ShowStatuses(IEnumerable<RequestedStatus> statusesCollection);
        void ResetStatuses();
    }
}
