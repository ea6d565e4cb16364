using System;
using System.Collections.Generic;
using System.Linq;

namespace RunModule
{
    /// <summary>
    /// Ответ: заголовок, команда, данные и разбор кадров последовательной линии и ЛВС.
    /// </summary>
    internal abstract class BaseResponse
    {
        #region Frame constants

        protected internal static readonly byte SLAVE_FIRST_START_BYTE = 0xB9;
        protected internal static readonly byte SLAVE_SECOND_START_BYTE = 0x46;

        protected internal static readonly byte MASTER_FIRST_START_BYTE = 0xB6;
        protected internal static readonly byte MASTER_SECOND_START_BYTE = 0x49;

        protected internal static readonly byte PACKET_START_STOP_EX = 0xFF;
        protected internal static readonly byte PACKET_START_STOP_EX_2 = 0x55;

        /// <summary>
        /// Start pair, type, serial (2) and length: the unstuffed bytes before the data.
        /// </summary>
        private const int HEADER_LENGTH = 6;

        #endregion

        /// <summary>
        /// Данные, выделенные из кадра.
        /// </summary>
        protected class BasicResponceData
        {
            /// <summary>
            /// Номер устройства-отправителя.
            /// </summary>
            public ushort Serial { get; set; }

            /// <summary>
            /// Тип устройства-отправителя.
            /// </summary>
            public Protocol.NetDevTypes NetDevType { get; set; }

            /// <summary>
            /// Всё, что лежит между байтом длины и CRC.
            /// </summary>
            public List<byte> Data { get; set; }

            /// <summary>
            /// Номер транзакции (только в кадрах ЛВС).
            /// </summary>
            public ushort? TransactionNumber { get; set; }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected BaseResponse(Protocol.NetDevTypes netDevType, ushort serial, Protocol.Commands baseCommand, IEnumerable<byte> data)
        {
            NetDevType = netDevType;
            Serial = serial;
            BaseCommand = baseCommand;
            Data = new List<byte>(data);
        }

        /// <summary>
        /// Тип устройства-отправителя.
        /// </summary>
        internal Protocol.NetDevTypes NetDevType { get; private set; }

        /// <summary>
        /// Номер устройства-отправителя.
        /// </summary>
        internal ushort Serial { get; private set; }

        /// <summary>
        /// Команда, на которую получен ответ.
        /// </summary>
        internal Protocol.Commands BaseCommand { get; private set; }

        /// <summary>
        /// Данные ответа.
        /// </summary>
        internal List<byte> Data { get; private set; }

        /// <summary>
        /// Пробует выделить кадр из накопленных данных.
        /// </summary>
        /// <param name="source">Входной буфер (не изменяется).</param>
        /// <param name="netDevType">Ожидаемый тип устройства.</param>
        /// <param name="firstStartByte">Первый стартовый байт кадра.</param>
        /// <param name="secondStartByte">Второй стартовый байт кадра.</param>
        /// <param name="hasTransactionNumber">После CRC следует номер транзакции (ЛВС).</param>
        /// <param name="wholeBuffer">Буфер содержит ровно один кадр, окружённый только байтами-заполнителями 00/FF/55 (ЛВС);
        /// иначе кадр ищется в потоке и должен закрываться байтом FF или 55.</param>
        /// <param name="bothStartBytesStuffed">Отправитель экранирует оба первых стартовых байта (B9 и B6), иначе только первый стартовый байт своего кадра.</param>
        /// <param name="result">Выделенные данные.</param>
        /// <returns>true, если найден целый кадр с верной CRC.</returns>
        protected static bool tryParse(List<byte> source, Protocol.NetDevTypes netDevType, byte firstStartByte, byte secondStartByte,
                                       bool hasTransactionNumber, bool wholeBuffer, bool bothStartBytesStuffed, out BasicResponceData result)
        {
            result = null;
            var escapes = bothStartBytesStuffed
                ? new[] { SLAVE_FIRST_START_BYTE, MASTER_FIRST_START_BYTE }
                : new[] { firstStartByte };
            var trailerLength = 2 + (hasTransactionNumber ? 2 : 0);

            if (wholeBuffer)
            {
                // Leading fillers are skipped; after the frame only one closing delimiter may follow.
                var begin = 0;
                while (begin < source.Count && (source[begin] == 0x00 || source[begin] == PACKET_START_STOP_EX || source[begin] == PACKET_START_STOP_EX_2))
                {
                    begin++;
                }
                int next;
                var frame = readFrame(source, begin, firstStartByte, secondStartByte, netDevType, escapes, trailerLength, out next);
                if (frame == null || source.Count - next > 1 ||
                    (next < source.Count && source[next] != PACKET_START_STOP_EX && source[next] != PACKET_START_STOP_EX_2))
                {
                    return false;
                }
                return checkFrame(frame, netDevType, hasTransactionNumber, out result);
            }

            // Stream: the first complete frame closed by a delimiter wins.
            for (var begin = 0; begin + HEADER_LENGTH <= source.Count; begin++)
            {
                int next;
                var frame = readFrame(source, begin, firstStartByte, secondStartByte, netDevType, escapes, trailerLength, out next);
                if (frame == null || next >= source.Count ||
                    (source[next] != PACKET_START_STOP_EX && source[next] != PACKET_START_STOP_EX_2))
                {
                    continue;
                }
                if (checkFrame(frame, netDevType, hasTransactionNumber, out result))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unstuffed frame (header, data, CRC and trailer) starting at begin, or null when there is
        /// no frame start there, the frame is not complete yet or an escape is broken.
        /// </summary>
        private static List<byte> readFrame(List<byte> source, int begin, byte firstStartByte, byte secondStartByte, Protocol.NetDevTypes netDevType,
                                            byte[] escapes, int trailerLength, out int next)
        {
            next = begin;
            if (!isFrameStart(source, begin, firstStartByte, secondStartByte, netDevType))
            {
                return null;
            }
            // The length byte is the sixth unstuffed byte; the header is read first to learn the frame size.
            var header = unstuff(source, begin, escapes, HEADER_LENGTH, out next);
            if (header == null || header.Count < HEADER_LENGTH)
            {
                return null;
            }
            var size = HEADER_LENGTH + header[5] + trailerLength;
            var frame = unstuff(source, begin, escapes, size, out next);
            return frame == null || frame.Count < size ? null : frame;
        }

        /// <summary>
        /// Start pair and device type at position index.
        /// </summary>
        private static bool isFrameStart(List<byte> source, int index, byte firstStartByte, byte secondStartByte, Protocol.NetDevTypes netDevType)
        {
            return index + 2 < source.Count && source[index] == firstStartByte && source[index + 1] == secondStartByte &&
                   source[index + 2] == (byte)netDevType;
        }

        /// <summary>
        /// Copies up to count unstuffed bytes from a frame starting at begin. From the fourth byte on,
        /// an escaped byte must be followed by 0x00, which is dropped. Returns null on a broken escape.
        /// next is the source index after the last byte taken.
        /// </summary>
        private static List<byte> unstuff(List<byte> source, int begin, byte[] escapes, int count, out int next)
        {
            var result = new List<byte>();
            var i = begin;
            for (; i < source.Count && result.Count < count; i++)
            {
                var b = source[i];
                result.Add(b);
                if (i - begin <= 2 || Array.IndexOf(escapes, b) < 0)
                {
                    continue;
                }
                if (i + 1 >= source.Count)
                {
                    // The stuffing zero has not arrived yet.
                    result.RemoveAt(result.Count - 1);
                    break;
                }
                if (source[i + 1] != 0x00)
                {
                    next = i;
                    return null;
                }
                i++;
            }
            next = i;
            return result;
        }

        /// <summary>
        /// CRC over everything before the trailer, start bytes included.
        /// </summary>
        private static bool checkFrame(List<byte> frame, Protocol.NetDevTypes netDevType, bool hasTransactionNumber, out BasicResponceData result)
        {
            result = null;
            var length = frame[5];
            var crcIndex = HEADER_LENGTH + length;
            var realCrc = BitConverter.ToUInt16(frame.GetRange(crcIndex, 2).ToArray(), 0);
            if (Utils.CalcCrc(frame.Take(crcIndex)) != realCrc)
            {
                return false;
            }
            result = new BasicResponceData
            {
                Serial = BitConverter.ToUInt16(frame.GetRange(3, 2).ToArray(), 0),
                NetDevType = netDevType,
                Data = frame.GetRange(HEADER_LENGTH, length),
                TransactionNumber = hasTransactionNumber ? BitConverter.ToUInt16(frame.GetRange(crcIndex + 2, 2).ToArray(), 0) : (ushort?)null
            };
            return true;
        }
    }
}
