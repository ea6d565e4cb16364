using FluentValidation;

namespace RubiconConfigurator.Views.ScriptInstructions.Validators
{
    /// <summary>
    /// Checks a technical-means instruction: a technical means must be chosen (ID 0 means none, as
    /// the remove command leaves it).
    /// </summary>
    public class TCOValidator : AbstractValidator<InstructionView>
    {
        public TCOValidator()
        {
            RuleFor(i => i.InstructionInstance.Ndid.ID)
                .NotEqual((ushort)0)
                .WithMessage("Не выбрано техническое средство");
        }
    }
}
