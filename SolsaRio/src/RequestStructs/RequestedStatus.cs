/*
 * Parses a fixed 16-byte status record: a 6-byte area SNID, a 6-byte object SNID, a 2-byte
 * ExtendedStatus, and a 2-byte code that is also cast to ERRORCODE. Fields are filled in order,
 * and parsing stops at the first one that does not fit.
 */
using System;
using SolsaRio;
using SolsaRio.Data;
using SolsaRio.SNIDs;

namespace RequestStructs
{
    public class RequestedStatus
    {
        public RequestedStatus(byte[] data)
        {
            parse(data);
        }

        private void parse(byte[] data)
        {
            // Data must not be null, because Length is read without a check. Fewer than 6 bytes
            // zeroes AreaSNID and returns, leaving ObjSNID and Status unset; 12 or 13 bytes get an
            // all-zero status.
            if (data.Length >= 6)
                AreaSNID = new SNID(data, 0);
            else
            {
                AreaSNID = new SNID(0, 0);
                return;
            }

            if (data.Length >= 12)
                ObjSNID = new SNID(data, 6);
            else
            {
                ObjSNID = new SNID(0, 0);
                return;
            }

            if (data.Length >= (12 + ExtendedStatus.STATUSLENGTH))
            {
                byte[] buffer = new byte[ExtendedStatus.STATUSLENGTH];
                Array.Copy(data, 12, buffer, 0, buffer.Length);
                Status = new ExtendedStatus(buffer);
            }
            else
                Status = new ExtendedStatus(new byte[2]);

            if (data.Length >= (12 + ExtendedStatus.STATUSLENGTH + 2))
            {
                try
                {
                    Code = BitConverter.ToUInt16(data, 12 + ExtendedStatus.STATUSLENGTH);
                    ErrorCode = (ERRORCODE)Code;
                }
                catch
                {
                    Code = 0;
                    ErrorCode = ERRORCODE.CODE_NOT_USED;
                }
            }
        }

        public SNID AreaSNID { get; private set; }
        public SNID ObjSNID { get; private set; }
        public ExtendedStatus Status { get; private set; }
        public UInt16 Code { get; private set; }
        public ERRORCODE ErrorCode { get; private set; }

        /// <summary>
        ///semantic name
        /// </summary>
        public String Name { get; set; }

        public override string ToString()
        {
            return ObjSNID.ToString();
        }

        /// <summary>
        /// The size is 12 + 2 + 2 = 16 bytes, and RequestedStatusReply uses it as the size of each
        /// record it slices.
        /// </summary>
        public static readonly int STATUSLENGTH = 12 + ExtendedStatus.STATUSLENGTH + 2;
    }
}
