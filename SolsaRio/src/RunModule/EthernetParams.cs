using System.Net;

namespace RunModule
{
    /// <summary>
    /// Параметры подключения ЛВС.
    /// </summary>
    internal class EthernetParams
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        internal EthernetParams(IPAddress ppkIp, ushort ppkPort, IPAddress pcIp, ushort pcPort)
        {
            // Ports are ushort, so any value from 0 to 65535 fits without a range check here.
            PPKIp = ppkIp;
            PPKPort = ppkPort;
            // In connectProc, a null, Any, Broadcast, Loopback or None PCIp makes the socket bind
            // to Any on an ephemeral port, and then PCPort is not used.
            PCIp = pcIp;
            PCPort = pcPort;
        }

        /// <summary>
        /// IP ППК.
        /// </summary>
        internal IPAddress PPKIp { get; private set; }

        /// <summary>
        /// Порт, на котором работает ППКПУ.
        /// </summary>
        internal ushort PPKPort { get; private set; }

        /// <summary>
        /// IP, с который разрешено работать ППК.
        /// </summary>
        internal IPAddress PCIp { get; private set; }

        /// <summary>
        /// Порт, с которись разрешено обращаться к ППК (если PCIp != IPAddress.Loopback, иначе - любой).
        /// </summary>
        internal ushort PCPort { get; private set; }
    }
}
