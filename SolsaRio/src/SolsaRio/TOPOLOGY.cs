namespace SolsaRio
{
    /// <summary>
    /// Топология шлейфа
    /// </summary>
    public enum TOPOLOGY : byte
    {
        /// <summary>
        /// кольцо при питании по напряжению
        /// </summary>
        RING_BY_VOLTAGE = 0x00,
        /// <summary>
        /// два луча при питании по напряжению
        /// </summary>
        TWORAYS_BY_VOLTAGE = 0x01,
        /// <summary>
        /// кольцо при питании по току
        /// </summary>
        RING_BY_CURRENT = 0x80,
        /// <summary>
        /// два луча при питании по току
        /// </summary>
        TWORAYS_BY_CURRENT = 0x81
    }
}
