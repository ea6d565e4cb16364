using System;
using System.Collections.Generic;

namespace RunModule
{
    /// <summary>
    /// Вспомогательные функции протокола обмена.
    /// </summary>
    public static class Utils
    {
        #region CRC

        /// <summary>
        /// CRC-16/MODBUS: reflected polynomial 0xA001 (0x8005), initial value 0xFFFF, no final xor.
        /// The same checksum covers the frames and the configuration files.
        /// </summary>
        public static ushort CalcCrc(IEnumerable<byte> data)
        {
            ushort crc = 0xFFFF;
            foreach (var b in data)
            {
                crc ^= b;
                for (var i = 0; i < 8; i++)
                {
                    crc = (crc & 0x0001) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        #endregion

        #region Handshake

        /// <summary>
        /// Данные запроса SYNC: PIN (u32), номер пользователя, которому он принадлежит (u16, 0 - корневой),
        /// и CRC этих шести байт (u16). Все поля little-endian.
        /// </summary>
        public static List<byte> CalcHandshakeData(uint rootPin, int userIndex)
        {
            var result = new List<byte>(8);
            result.AddRange(BitConverter.GetBytes(rootPin));
            result.AddRange(BitConverter.GetBytes((ushort)userIndex));
            result.AddRange(BitConverter.GetBytes(CalcCrc(result)));
            return result;
        }

        #endregion
    }
}
