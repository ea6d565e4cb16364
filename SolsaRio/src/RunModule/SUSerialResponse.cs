using System.Collections.Generic;
using System.Linq;

namespace RunModule
{
    /// <summary>
    /// Ответ.
    /// </summary>
    internal sealed class SUSerialResponse : BaseResponse
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        private SUSerialResponse(Protocol.NetDevTypes netDevType, ushort serial, Protocol.Commands baseCommand, IEnumerable<byte> data) :
            base(netDevType, serial, baseCommand, data)
        { }

        /// <summary>
        /// Пробует разобрать данные.
        /// </summary>
        /// <param name="source">Входной буфер.</param>
        /// <param name="expectedNetDevType">Ожидаемый тип устройства.</param>
        /// <param name="result">Ответ.</param>
        /// <returns>true, если распознан ответ данного типа, false - если входной буфер содержит неправильно сформированный, неполный или чуждый пакет.</returns>
        internal static bool TryParse(List<byte> source, Protocol.NetDevTypes expectedNetDevType, out SUSerialResponse result)
        {
            result = null;

            // Пробуем выделить данные и проверить CRC.
            BasicResponceData basicData;
            // The caller's expected device type is passed through, so an answer from another kind
            // of actuator on the same bus fails to parse and the caller keeps reading.
            if (!tryParse(source, expectedNetDevType, SLAVE_FIRST_START_BYTE, SLAVE_SECOND_START_BYTE, false, false, true, out basicData))
            {
                return false;
            }

            // Строим ответ.
            result = new SUSerialResponse(basicData.NetDevType, basicData.Serial,
                                          (Protocol.Commands)basicData.Data[0],
                                          basicData.Data.Skip(1));
            return true;
        }
    }
}
