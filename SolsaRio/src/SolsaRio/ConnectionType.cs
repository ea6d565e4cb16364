/*
 * Lists the device connection kinds: Ethernet, GPRS and TCP variants, RS-485 master and slave, and
 * NONE. The values run from 0 to 8.
 */
namespace SolsaRio
{
    /// <summary>
    /// Тип подключения ниборов
    /// </summary>
    public enum ConnectionType
    {
        IN_ETHERNET_TCP,
        IN_ETHERNET_TCP_REZERV,
        IN_GPRS_TCP,
        IN_GPRS_TCP_REZERV,
        IN_TCP,
        NONE,
        OUT_TCP,
        RS485_MASTER,
        RS485_SLAVE
    }
}
