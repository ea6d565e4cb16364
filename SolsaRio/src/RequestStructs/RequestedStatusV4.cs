/*
 * Decodes one status record: an Area NDID at offset 0, a Node NDID at offset 4, an ExtendedStatus
 * block at offset 8, and then a 16-bit code that is also cast to ERRORCODE.
 */
using SolsaRio.Data;
using SolsaRio.SNIDs;
using System;

namespace RequestStructs
{

    public class RequestedStatusV4
    {
        /// <summary>
        /// RequestedStatusReplyV4 uses this size to step through its records.
        /// </summary>
        public static readonly int STATUSLENGTH = 8 + ExtendedStatus.STATUSLENGTH + 2;
        
        public RequestedStatusV4(byte[] data)
        {
            GetFieldsByData(data);
        }
        private void GetFieldsByData(byte[] data)
        {
            // Short input stops decoding early. Under 4 bytes sets only Area, and under 8 sets
            // Area and Node, leaving the remaining properties at their defaults.
            if (data.Length >= 4)
                Area = new NDID(data, 0);
            else
            {
                Area = new NDID(0, 0);
                return;
            }

            if (data.Length >= 8)
                Node = new NDID(data, 4);
            else
            {
                Node = new NDID(0, 0);
                return;
            }

            // If the extended block is incomplete, a 2-byte zeroed block is used instead.
            if (data.Length >= 8 + ExtendedStatus.STATUSLENGTH)
            {
                byte[] b = new byte[ExtendedStatus.STATUSLENGTH];
                Array.Copy(data, 8, b, 0, b.Length);
                Status = new ExtendedStatus(b);
            }
            else
                Status = new ExtendedStatus(new byte[2]);

            if (data.Length >= 8 + ExtendedStatus.STATUSLENGTH + 2)
            {
                try
                {
                    // BitConverter reads in machine byte order. The catch maps any failure to code
                    // 0 and CODE_NOT_USED.
                    Code = BitConverter.ToUInt16(data, 8 + ExtendedStatus.STATUSLENGTH);
                    ErrorCode = (ERRORCODE)Code;
                }
                catch
                {
                    Code = 0;
                    ErrorCode = ERRORCODE.CODE_NOT_USED;
                }
            }
        }

        public NDID Area { get; private set; }
        public NDID Node { get; private set; }
        public ExtendedStatus Status { get; private set; }
        public ushort Code { get; private set; }
        public ERRORCODE ErrorCode { get; private set; }

        /// <summary>
        /// Name is never set by this class.
        /// </summary>
        public string Name;

        public override string ToString()
        {
            return Node.ToString();
        }
    }
}
