namespace SolsaRio
{
    /// <summary>
    /// Режим работы Дибустера
    /// </summary>
    public enum BusterMode : byte
    {
        /// <summary>
        /// The values are single bits, 8 to 64, one per output level.
        /// </summary>
        POWER_20V40MA = 8,
        POWER_20V100MA = 16,
        POWER_40V40MA = 32,
        POWER_40V100MA = 64
    }
}
