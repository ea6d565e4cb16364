using FluentValidation;
using SolsaRio.Enums;

namespace RubiconConfigurator.Views.ScriptInstructions.Validators
{
    /// <summary>
    /// Checks a variable instruction before InstructionView.Validate parses it: the variable number
    /// is one byte; the argument is a uint constant or, for a variable argument, a one-byte number.
    /// </summary>
    public class VARValidator : AbstractValidator<InstructionView>
    {
        public VARValidator()
        {
            RuleFor(i => i.VAR1)
                .Must(v => byte.TryParse(v, out _))
                .WithMessage("Номер переменной должен быть числом от 0 до 255");
            RuleFor(i => i.ArgumentValue)
                .Must(v => uint.TryParse(v, out _))
                .When(i => i.ArgType == ArgumentType.Constant)
                .WithMessage("Значение должно быть числом от 0 до 4294967295");
            RuleFor(i => i.ArgumentValue)
                .Must(v => byte.TryParse(v, out _))
                .When(i => i.ArgType == ArgumentType.Variable)
                .WithMessage("Номер переменной-аргумента должен быть числом от 0 до 255");
        }
    }
}
