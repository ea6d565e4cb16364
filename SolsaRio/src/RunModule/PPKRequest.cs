using System;
using System.Collections.Generic;

namespace RunModule
{
    /// <summary>
    /// Запрос от СРВ к ППКПУ.
    /// </summary>
    internal sealed class PPKRequest : BaseRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        internal PPKRequest(UInt16 serial, Protocol.Commands command) :
            base(Protocol.NetDevTypes.PPK, serial, command)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal PPKRequest(UInt16 serial, Protocol.Commands command, params byte[] data) :
            base(Protocol.NetDevTypes.PPK, serial, command, data)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal PPKRequest(UInt16 serial, Protocol.Commands command, IEnumerable<byte> data) :
            base(Protocol.NetDevTypes.PPK, serial, command, data)
        { }
    }
}
