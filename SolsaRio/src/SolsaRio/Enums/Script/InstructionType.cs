/*
 * Three instruction kinds stored as byte values 0 to 2, in declaration order.
 */
namespace SolsaRio.Enums.Script
{
    public enum InstructionType : byte
    {
        Command,
        Condition,
        Label
    }
}
