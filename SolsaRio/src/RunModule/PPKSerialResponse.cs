using System;
using System.Collections.Generic;
using System.Linq;

namespace RunModule
{
    /// <summary>
    /// Ответ от сетевого ответственного прибора.
    /// </summary>
    internal class PPKSerialResponse : PPKResponse
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        private PPKSerialResponse(ushort serial,
                                  Protocol.StateWord stateWord,
                                  Protocol.Commands baseCommand,
                                  Protocol.ReturnCodes returnCode,
                                  IEnumerable<byte> data) :
            base(serial, stateWord, baseCommand, returnCode, data)
        { }

        /// <summary>
        /// Пробует разобрать данные.
        /// </summary>
        /// <param name="source">Входной буфер.</param>
        /// <param name="result">Ответ.</param>
        /// <returns>true, если распознан ответ данного типа, false - если входной буфер содержит неправильно сформированный, неполный или чуждый пакет.</returns>
        internal static bool TryParse(List<byte> source, out PPKSerialResponse result)
        {
            result = null;

            // Пробуем выделить данные и проверить CRC.
            BasicResponceData basicData;
            // The serial link expects the master start bytes, where the network link expects the
            // slave ones, and all three flags are false, so no transaction number is read here.
            if (!tryParse(source, Protocol.NetDevTypes.PPK, MASTER_FIRST_START_BYTE, MASTER_SECOND_START_BYTE, false, false, false, out basicData) ||
                basicData.Data.Count < 4)
            {
                return false;
            }

            // Строим ответ.
            result = new PPKSerialResponse(basicData.Serial,
                                           (Protocol.StateWord)basicData.Data[0],
                                           (Protocol.Commands)basicData.Data[1],
                                           (Protocol.ReturnCodes)BitConverter.ToUInt16(basicData.Data.GetRange(2, 2).ToArray(), 0),
                                           basicData.Data.Skip(4));

            return true;
        }
    }
}
