/*
 * FluentValidation rules for a whole panel configuration: serial numbers must be unique among the
 * RS485 network devices, area IDs must be unique, and both address wires and the RS485 node are
 * checked by their own validators. Validate also passes each result to OnCFGChecked subscribers.
 */
using FluentValidation;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using System;
using System.Linq;
using RubiconConfigurator.UI.Models.Validators;
using FluentValidation.Results;

namespace RubiconConfigurator.UI.Validators
{
    internal class ConfigValidator : AbstractValidator<PPKVM>
    {
        internal event Action<ValidationResult> OnCFGChecked;

        public ConfigValidator()
        {
            var wireValidator = new WireValidator();
            var rs485Validator = new RS485Validator();

            // A serial number that appears twice fails the rule; for example, with serials 5, 7, 5
            // the group for 5 has two entries.
            DefaultValidatorOptions.WithMessage(RuleFor(p => p.RS485.Children.Select(su => su.CFG.SerialNumber))
                        .Must(su => !su.GroupBy(s => s)
                        .Any(g => g.Count() > 1)), "В сетевых устройствах есть приборы с одинаковыми серийными номерами");

            // The same duplicate test applied to area IDs, with FluentValidation's default
            // message.
            RuleFor(p => p.AreasVm)
                .Must(rvoAreas => !rvoAreas
                    .Children
                    .GroupBy(a => a.CFG.AreaID)
                    .Any(g => g.Count() > 1));
            // One WireValidator instance serves both wires.
            RuleFor(p => p.AddressWiresVm.Wire1).SetValidator(wireValidator);
            RuleFor(p => p.AddressWiresVm.Wire2).SetValidator(wireValidator);
            RuleFor(p => p.RS485).SetValidator(rs485Validator);

        }

        public override ValidationResult Validate(ValidationContext<PPKVM> context)
        {
            var result = base.Validate(context);

            // Subscribers see the result of every Validate call, whether it passed or failed,
            // before the caller receives it.
            OnCFGChecked?.Invoke(result);

            return result;
        }
    }
}
