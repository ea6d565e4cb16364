/*
 * Argument kind: Constant 0, Variable 1, Usecase 2.
 */
namespace SolsaRio.Enums
{
    public enum ArgumentType
    {
        Constant = 0,
        Variable = 1,
        Usecase = 2
    }
}
