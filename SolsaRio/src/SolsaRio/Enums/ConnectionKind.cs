namespace SolsaRio.Enums
{
    public enum ConnectionKind
    {
        Ethernet,
        RS485,
        // One serial link under the two names DeviceConnection and TransportWrapper use.
        Serial = RS485,
        Can
    }
}
