/*
 * Abstract base for panel responses. It adds the state word and the return code to what
 * BaseResponse holds, and it always sets the device type to PPK. The network and serial parsers
 * read both values from the first four payload bytes.
 */
using System.Collections.Generic;

namespace RunModule
{
    /// <summary>
    /// Ответ от ППКПУ.
    /// </summary>
    internal abstract class PPKResponse : BaseResponse
    {
        /// <summary>
        /// Рабочий режим.
        /// </summary>
        internal readonly Protocol.StateWord State;

        /// <summary>
        /// Код завершения.
        /// </summary>
        internal readonly Protocol.ReturnCodes ReturnCode;

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected PPKResponse(ushort serial,
                              Protocol.StateWord stateWord,
                              Protocol.Commands baseCommand,
                              Protocol.ReturnCodes returnCode,
                              IEnumerable<byte> data) :
            base(Protocol.NetDevTypes.PPK, serial, baseCommand, data)
        {
            // Both fields are readonly, so they are fixed once a parser builds the response.
            State = stateWord;
            ReturnCode = returnCode;
        }
    }
}
