using System;
using System.Collections.Generic;
using System.Linq;

namespace RunModule
{
    /// <summary>
    /// Запрос: заголовок, команда, данные и кадрирование для последовательной линии и ЛВС.
    /// </summary>
    internal abstract class BaseRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        protected BaseRequest(Protocol.NetDevTypes netDevType, ushort serial, Protocol.Commands command, params byte[] data)
            : this(netDevType, serial, command, (IEnumerable<byte>)data)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected BaseRequest(Protocol.NetDevTypes netDevType, ushort serial, Protocol.Commands command, IEnumerable<byte> data)
        {
            NetDevType = netDevType;
            Serial = serial;
            Command = command;
            Data = new List<byte>(data ?? Enumerable.Empty<byte>());
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected BaseRequest(Protocol.NetDevTypes netDevType, ushort serial, Protocol.Commands command)
            : this(netDevType, serial, command, Enumerable.Empty<byte>())
        { }

        /// <summary>
        /// Тип устройства-получателя.
        /// </summary>
        internal Protocol.NetDevTypes NetDevType { get; private set; }

        /// <summary>
        /// Номер устройства-получателя.
        /// </summary>
        internal ushort Serial { get; private set; }

        /// <summary>
        /// Команда.
        /// </summary>
        internal Protocol.Commands Command { get; private set; }

        /// <summary>
        /// Данные команды.
        /// </summary>
        internal List<byte> Data { get; private set; }

        /// <summary>
        /// Кадр для последовательной линии: FF, стартовые байты, тип, номер, длина, команда, данные, CRC, FF.
        /// asMaster selects the start pair: false (the PC answers the panel as a slave) sends the
        /// slave pair, true (the PC polls executive devices) sends the master pair. Both start
        /// bytes are stuffed because either can begin a frame on the shared line.
        /// </summary>
        internal List<byte> GetBytes(bool asMaster)
        {
            var result = asMaster
                ? getFrame(BaseResponse.MASTER_FIRST_START_BYTE, BaseResponse.MASTER_SECOND_START_BYTE)
                : getFrame(BaseResponse.SLAVE_FIRST_START_BYTE, BaseResponse.SLAVE_SECOND_START_BYTE);
            var stuffedData = stuffData(result, BaseResponse.SLAVE_FIRST_START_BYTE, BaseResponse.MASTER_FIRST_START_BYTE);
            // The delimiters go on after stuffing, so they are never followed by a stuffing zero.
            stuffedData.Insert(0, BaseResponse.PACKET_START_STOP_EX);
            stuffedData.Add(BaseResponse.PACKET_START_STOP_EX);
            return stuffedData;
        }

        /// <summary>
        /// Кадр для ЛВС: стартовые байты мастера, тип, номер, длина, команда, данные, CRC и номер транзакции.
        /// The transaction number follows the CRC and is not covered by it, but it is stuffed.
        /// </summary>
        internal List<byte> GetBytes(ushort transactionNumber)
        {
            var result = getFrame(BaseResponse.MASTER_FIRST_START_BYTE, BaseResponse.MASTER_SECOND_START_BYTE);
            result.AddRange(BitConverter.GetBytes(transactionNumber));
            return stuffData(result, BaseResponse.MASTER_FIRST_START_BYTE, null);
        }

        public override string ToString()
        {
            return string.Join(" ", GetBytes(false).Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Unstuffed frame: start pair, type, serial, length = payload + 1 for the command byte,
        /// command, payload, then a CRC over everything before it, start bytes included.
        /// </summary>
        private List<byte> getFrame(byte firstStartByte, byte secondStartByte)
        {
            var result = new List<byte>
            {
                firstStartByte,
                secondStartByte,
                (byte)NetDevType
            };
            result.AddRange(BitConverter.GetBytes(Serial));
            result.Add((byte)(Data.Count + 1));
            result.Add((byte)Command);
            result.AddRange(Data);
            result.AddRange(BitConverter.GetBytes(Utils.CalcCrc(result)));
            return result;
        }

        /// <summary>
        /// After each matching byte a 0x00 is inserted so the receiver can tell data from a frame
        /// start. The first three bytes (start pair and type) are never stuffed.
        /// </summary>
        private static List<byte> stuffData(List<byte> nonStuffedData, byte byteToBeStuffed, byte? secondByteToBeStuffed)
        {
            var result = new List<byte>(nonStuffedData.Count + 8);
            for (var i = 0; i < nonStuffedData.Count; i++)
            {
                result.Add(nonStuffedData[i]);
                if (i <= 2)
                {
                    continue;
                }
                if (nonStuffedData[i] == byteToBeStuffed || (secondByteToBeStuffed != null && nonStuffedData[i] == secondByteToBeStuffed.Value))
                {
                    result.Add(0);
                }
            }
            return result;
        }
    }
}
