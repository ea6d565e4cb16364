using System;
using System.Collections.Generic;
using System.Linq;

namespace RunModule
{
    /// <summary>
    /// Ответ от сетевого прибора.
    /// </summary>
    internal class PPKNetworkResponse : PPKResponse
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        private PPKNetworkResponse(ushort address,
                                   Protocol.StateWord stateWord,
                                   Protocol.Commands baseCommand,
                                   Protocol.ReturnCodes returnCode,
                                   IEnumerable<byte> data, ushort transactionNumber) :
            base(address, stateWord, baseCommand, returnCode, data)
        {
            TransactionNumber = transactionNumber;
        }

        /// <summary>
        /// Номер транзакции.
        /// </summary>
        internal ushort TransactionNumber { get; private set; }

        /// <summary>
        /// Пробует разобрать данные.
        /// </summary>
        /// <param name="source">Входной буфер.</param>
        /// <param name="result">Ответ.</param>
        /// <returns>true, если распознан ответ данного типа, false - если входной буфер содержит неправильно сформированный, неполный или чуждый пакет.</returns>
        internal static bool TryParse(List<byte> source, out PPKNetworkResponse result)
        {
            result = null;

            // Пробуем выделить данные и проверить CRC.
            BasicResponceData basicData;
            // The three flags select network framing: this parse expects a transaction number in
            // the frame, which is read below as TransactionNumber.Value.
            if (!tryParse(source, Protocol.NetDevTypes.PPK, SLAVE_FIRST_START_BYTE, SLAVE_SECOND_START_BYTE,
                          true, true, true, out basicData) ||
                basicData.Data.Count < 4)
            {
                return false;
            }

            // Строим ответ.
            result = new PPKNetworkResponse(basicData.Serial,
                                            (Protocol.StateWord)basicData.Data[0],
                                            (Protocol.Commands)basicData.Data[1],
                                            (Protocol.ReturnCodes)BitConverter.ToUInt16(basicData.Data.GetRange(2, 2).ToArray(), 0),
                                            basicData.Data.Skip(4).Take(basicData.Data.Count - 2),
                                            basicData.TransactionNumber.Value);

            return true;
        }
    }
}
