namespace SolsaRio.Enums
{
    public enum ConnectionKind
    {
        Ethernet,
        RS485,
        Serial
    }
}
