/*
 * Device type written as the third frame byte and checked by response parsing.
 */
namespace RunModule.Protocol
{
    public enum NetDevTypes : byte
    {
        PPK = 0x22
    }
}
