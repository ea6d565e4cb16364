namespace SolsaRio.Devices
{
    /// <summary>
    /// Идентификаторы адресных шлейфов прибора как объектов (line N is (N + 9) &lt;&lt; 12).
    /// </summary>
    public enum Prefix : ushort
    {
        Wire_1 = 0xA000,
        Wire_2 = 0xB000
    }
}
