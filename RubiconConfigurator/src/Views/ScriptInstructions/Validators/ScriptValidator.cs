using FluentValidation;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace RubiconConfigurator.Views.ScriptInstructions.Validators
{
    /// <summary>
    /// Checks an event or simulation instruction: the commands that store the entered value need
    /// Label as a uint (timer value or constant argument), or as a one-byte variable number when
    /// the script runs with a variable argument. Other commands store no value.
    /// </summary>
    public class ScriptValidator : AbstractValidator<InstructionView>
    {
        public ScriptValidator()
        {
            RuleFor(i => i.Label)
                .Must(v => uint.TryParse(v, out _))
                .When(i => (CMDCODE)i.Action == CMDCODE.SetSimTimer || (CMDCODE)i.Action == CMDCODE.SetScriptTimer)
                .WithMessage("Значение таймера должно быть числом от 0 до 4294967295");
            RuleFor(i => i.Label)
                .Must(v => uint.TryParse(v, out _))
                .When(i => (CMDCODE)i.Action == CMDCODE.ExecuteScript && i.ArgType == ArgumentType.Constant)
                .WithMessage("Значение должно быть числом от 0 до 4294967295");
            RuleFor(i => i.Label)
                .Must(v => byte.TryParse(v, out _))
                .When(i => (CMDCODE)i.Action == CMDCODE.ExecuteScript && i.ArgType == ArgumentType.Variable)
                .WithMessage("Номер переменной-аргумента должен быть числом от 0 до 255");
        }
    }
}
