/*
 * Connection failure kinds, numbered 0 (NoReply) to 4 in declaration order.
 */
namespace SolsaRio.Enums
{
    public enum ConnectionFailType
    {
        NoReply,
        PortBusy,
        SilenceInLine,
        VersionNotFit,
        WrongSerialNumber
    }
}
