/*
 * Defines FluentValidation rules for an RS485 node. Every KA2VM child has both of its address
 * wires checked by one shared WireValidator. A wire fails when its AUDevices collection is null or
 * when GetDublicates returns more than one element, and the error message names the device the
 * wire belongs to.
 */
using System.Collections.ObjectModel;
using System.Linq;
using FluentValidation;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio.Utils;

namespace RubiconConfigurator.UI.Models.Validators
{
    internal class RS485Validator : AbstractValidator<RS485VM>
    {
        private readonly WireValidator _wireValidator;

        public RS485Validator()
        {
            _wireValidator = new WireValidator();
            // Only children of type KA2VM are validated; other child types are skipped by OfType.
            RuleForEach(rs485 => rs485.Children.OfType<KA2VM>())
                .ChildRules(
                        ka2s =>
                        {
                            ka2s.RuleFor(ka2 => ka2.AddressWires.Wire1)
                                .SetValidator(_wireValidator);
                            ka2s.RuleFor(ka2 => ka2.AddressWires.Wire2)
                                .SetValidator(_wireValidator);
                        });

        }
    }

    internal class WireValidator : AbstractValidator<WireVM>
    {
        public WireValidator()
        {
            RuleFor(w => w.AUDevices)
                .Must(au => !HasDublicates(au))
                .WithMessage(w => $"На адресном шлейфе {TreeHelper.GetPPKName(w.PPKId)} есть устройства с одинаковыми адресами");
        }

        private bool HasDublicates(ObservableCollection<SolsaRio.Configurations.AddressWires.SNElement> elements)
        {
            // A null device collection counts as having duplicates, so the rule fails with the
            // duplicate-address message.
            if (elements == null)
                return true;
            var dublicates = elements.GetDublicates();
            // The check is a count above one, so if GetDublicates returns one element the wire
            // passes, and if it returns two the wire fails.
            return dublicates.Count() > 1;
        }
    }
}
