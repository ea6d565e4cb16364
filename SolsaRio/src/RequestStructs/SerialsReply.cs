/*
 * Copies a serials reply and splits it into a count byte followed by 6-byte SNID entries.
 */
using SolsaRio.SNIDs;
using System.Collections.Generic;

namespace RequestStructs
{
    public class SerialsReply
    {
        public byte Count { get; set; }
        public List<SNID> Serials { get; set; }
        public byte[] Data { get; set; }
        public SerialsReply(byte[] data)
        {
            if (data == null || data.Length < 1)
                return;
            Data = new byte[data.Length];
            data.CopyTo(Data, 0);
            Count = Data[0];
            Serials = new List<SNID>();
            // Entries are read every 6 bytes from offset 1 until the data ends, regardless of
            // Count. A trailing partial entry is still passed to SNID.
            for (int i = 1; i < Data.Length; i += 6)
            {
                SNID serial = new SNID(Data, i);
                Serials.Add(serial);
            }
        }
    }
}
