/*
 * Declares no members, so default(TransportProtocol) is an unnamed 0.
 */
namespace SolsaRio.Enums
{
    public enum TransportProtocol
    {

    }
}
