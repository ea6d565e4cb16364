using System;
using System.Collections.Generic;

namespace RunModule
{
    /// <summary>
    /// Запрос к исполнительному устройству.
    /// </summary>
    internal sealed class SURequest : BaseRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        internal SURequest(Protocol.NetDevTypes netDevType, UInt16 serial, Protocol.Commands command) :
            base(netDevType, serial, command)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal SURequest(Protocol.NetDevTypes netDevType, UInt16 serial, Protocol.Commands command, params byte[] data) :
            base(netDevType, serial, command, data)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal SURequest(Protocol.NetDevTypes netDevType, UInt16 serial, Protocol.Commands command, IEnumerable<byte> data) :
            base(netDevType, serial, command, data)
        { }
    }
}
