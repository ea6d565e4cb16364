/*
 * Parses a status reply made of a sequence byte, a record count byte, and then fixed-size records
 * that are each decoded by RequestedStatusV4.
 */
using System;

namespace RequestStructs
{
    class RequestedStatusReplyV4
    {
        public RequestedStatusReplyV4(byte[] data)
        {
            GetFieldsByData(data);
        }

        private void GetFieldsByData(byte[] data)
        {
            // With null or empty input, every property keeps its default and Statuses stays null.
            if (data == null || data.Length == 0)
                return;

            if (data.Length >= 1)
                Sequence = data[0];

            if (data.Length >= 2)
                Num = data[1];

            // The array is sized from the declared count. If the data runs short, the loop stops
            // early and later slots stay null: for example, Num 3 with room for only two records
            // leaves Statuses[2] null.
            Statuses = new RequestedStatusV4[Num];

            int start = 2;
            for (int nodenum = 0; nodenum < Num; nodenum++)
            {
                byte[] r = new byte[RequestedStatusV4.STATUSLENGTH];
                if (data.Length - start < r.Length)
                    break;
                Array.Copy(data, start, r, 0, r.Length);
                this.Statuses[nodenum] = new RequestedStatusV4(r);
                start += RequestedStatusV4.STATUSLENGTH;
            }
        }
        public byte Sequence { get; private set; }
        public byte Num { get; private set; }

        public RequestedStatusV4[] Statuses { get; private set; }
    }
}
