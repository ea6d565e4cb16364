/*
 * Parses one event-log record into typed fields by walking a byte buffer with a running index. The
 * buffer holds a packed timestamp, two addresses, a command code, a two-byte field whose meaning
 * depends on the command, and an error code. Each field is read only when enough bytes remain, so
 * a short buffer stops parsing and leaves later fields at their defaults. The bytes after the
 * command are also kept raw in AdditionParams, from which the reader-identifier methods extract a
 * card number.
 */
using System;
using SolsaRio;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.SNIDs;
using SolsaRio.Utils;

namespace RequestStructs
{
    public class LogEvent
    {
        public UInt64 DeviceID { get; set; }
        public bool WithoutSnid { get; }
        public DateTime EventTime { get; set; }
        public SNID SnidDest { get; set; }
        public SNID SnidSrc { get; set; }
        public NDID Area { get; set; }
        public NDID Node { get; set; }
        public CMDCODE Command { get; set; }
        public ExtendedStatus Status { get; set; }
        public UInt16 UserNum { get; set; }
        public ERRORCODE ErrorCode { get; set; }

        /// <summary>
        /// Дополнительнительные параметры, например номер треда в карте (у ключниц)
        /// </summary>
        public byte[] AdditionParams { get; set; }

        public LogEvent(byte[] data)
        {
            GetFieldsByData(data);
        }

        private void GetFieldsByData(byte[] data)
        {
            if (data == null || data.Length == 0 )
                return;

            int index = 0;
            if (data.Length >= (index + 4))
                EventTime = Clock.UnpackTime(BitConverter.ToUInt32(data, index));
            else
                return;
            index += 4;

            // WithoutSnid selects the address format: two 4-byte NDIDs instead of two 6-byte
            // SNIDs, so the command starts at offset 12 instead of 16.
            if (WithoutSnid)
            {
                if (data.Length >= (index + 4))
                    Area = new NDID(data, index);
                else
                    return;
                index += 4;

                if (data.Length >= (index + 4))
                    Node = new NDID(data, index);
                else
                    return;
                index += 4;
            }
            else
            {
                if (data.Length >= (index + 6))
                    SnidDest = new SNID(data, index);
                else
                    return;
                index += 6;

                if (data.Length >= (index + 6))
                    SnidSrc = new SNID(data, index);
                else
                    return;
                index += 6;
            }

            if (data.Length >= (index + 2))
                Command = (CMDCODE)BitConverter.ToUInt16(data, index);
            else
                return;
            index += 2;

            /// Если данных больше, чем требуется начиная с index, останется дополнительная информация,
            /// которую запишем в AdditionParams
            if(data.Length - index > 0)
            {
                AdditionParams = new byte[data.Length - index];
                Array.Copy(data, index, AdditionParams, 0, AdditionParams.Length);
            }


            if (data.Length >= (index + ExtendedStatus.STATUSLENGTH))
            {
                byte[] buffer = new byte[ExtendedStatus.STATUSLENGTH];
                Array.Copy(data, index, buffer, 0, buffer.Length);

                // With command code 0 the two bytes become an ExtendedStatus; any other command
                // reads them as UserNum, so only one of the two is set.
                if((int)Command == 0)
                {
                    Status = new ExtendedStatus(buffer);
                }
                else
                {
                    UserNum = BitConverter.ToUInt16(buffer, 0);
                }
            }
            else
                return;
            index += ExtendedStatus.STATUSLENGTH;

            if (data.Length >= (index + 2))
            {
                ErrorCode = (ERRORCODE)BitConverter.ToUInt16(data, index);
            }
        }

        /// <summary>
        /// Разбор дополнительных параметров, обычно если это LOGCMD.OSDP, содержит информацию о карте в виде
        /// 2 байта тип + номер карты
        /// </summary>
        public UInt64 GetWiegandFromAdditional(out string result)
        {
            result = string.Empty;
            return GetIdentifierFromAdditional(AdditionParams, ReaderType.Wiegand, out result);
        }

        public UInt64 GetIButtonFromAdditional(out string result)
        {
            result = string.Empty;
            return GetIdentifierFromAdditional(AdditionParams, ReaderType.IButton, out result);
        }

        /// <summary>
        /// Skips the first two bytes, which hold the reader type, and passes the rest to
        /// Utils.GetUserIdentifier. Null, empty, or two bytes or fewer return 0 with an empty
        /// result; e.g. 2 bytes gives 0, while 6 bytes passes on 4.
        /// </summary>
        internal static UInt64 GetIdentifierFromAdditional(byte[] AdditionParams, ReaderType idType, out string result)
        {
            result = string.Empty;
            if (AdditionParams == null || AdditionParams.Length == 0)
                return 0;

            // 2 первых байта - тип считывателя, не равн 0, если это iButton
            if (AdditionParams.Length <= 2)
                return 0;
            byte[] buffer = new byte[AdditionParams.Length - 2];
            Utils.CopyArray(AdditionParams, buffer, 2);
            return Utils.GetUserIdentifier(buffer, idType, out result);
        }
    }
}
