namespace SolsaRio
{
    /// <summary>
    /// Режим работы сетевой периферии
    /// </summary>
    public enum PeripheryMode : byte
    {
        /// <summary>
        /// Mode1 to Mode3 have the values 0 to 2.
        /// </summary>
        Mode1,
        Mode2,
        Mode3,
        /// <summary>
        /// Раельный адрес
        /// </summary>
        Mode4 = 7
    }
}
