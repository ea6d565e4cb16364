/*
 * Byte-backed intervals valued 0 to 6 by position, which is not duration order.
 */
namespace SolsaRio.Enums
{
    public enum TimingInterval : byte
    {
        INTERVAL_10MIN,
        INTERVAL_10S,
        INTERVAL_15S,
        INTERVAL_1MIN,
        INTERVAL_30S,
        INTERVAL_5MIN,
        INTERVAL_NOT
    }
}
