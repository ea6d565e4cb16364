/*
 * Reads a reply made of a sequence byte, a record-count byte, and that many 16-byte
 * RequestedStatus records starting at offset 2.
 */
using System;

namespace RequestStructs
{
    internal class RequestedStatusReply
    {
        public RequestedStatusReply(byte[] data)
        {
            parse(data);
        }

        private void parse(byte[] data)
        {
            if (data == null) 
                return;
            if (data.Length == 0)
                return;

            Sequence = data[0];
            if (data.Length >  1)
                Num = data[1];

            Statuses = new RequestedStatus[Num];
            int index = 2;
            for (int i = 0; i < Num; i++)
            {
                byte[] record = new byte[RequestedStatus.STATUSLENGTH];
                // If the buffer ends early the loop stops and leaves later entries null; e.g. Num
                // = 3 with 39 bytes parses two records, and Statuses[2] stays null.
                if (data.Length - index < record.Length) break; 
                Array.Copy(data, index, record, 0, record.Length);
                Statuses[i] = new RequestedStatus(record);
                index += RequestedStatus.STATUSLENGTH;
            }
        }

        public byte Sequence { get; private set; }
        public byte Num { get; private set; }

        public RequestedStatus[] Statuses { get; private set; }
    }
}
