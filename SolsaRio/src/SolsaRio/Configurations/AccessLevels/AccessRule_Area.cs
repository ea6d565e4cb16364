namespace SolsaRio.Configurations.AccessLevels
{
    /// <summary>
    /// Правило доступа в область (ID 0x4000..0x4FFF; 0x4000 is any area).
    /// </summary>
    public sealed class AccessRule_Area : AccessRule
    {
        public AccessRule_Area() : base(new byte[DATALENGTH])
        {
        }

        public AccessRule_Area(byte[] data) : base(data)
        {
        }
    }
}
