/*
 * Turns a wire's reported status into its tree icon, hint and suffix text. The icon depends on
 * TroubleState alone, while the text depends only on whether ErrorCode is a used code.
 */
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Statuses;
using SolsaRio;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Models.Statuses
{
    internal class WireStatusTracker : StatusTrackerBase<WireVM>
    {
        public WireStatusTracker(WireVM visualObject) : base(visualObject)
        { }

        protected override string GetImage() => Status.TroubleState != TroubleState.NORM ? "AddressWireFault.png" : "AddressWireNorm.png";

        protected override string GetHint()
        {
            return ErrorCode != ERRORCODE.CODE_NOT_USED ? ErrorCode.GetString() : "Норма";
        }

        /// <summary>
        /// A used code gives " (text)" to append to the name; CODE_NOT_USED gives an empty string.
        /// </summary>
        protected override string GetInfo() => ErrorCode != ERRORCODE.CODE_NOT_USED ? " (" + ErrorCode.GetString() + ")" : string.Empty;
    }
}
