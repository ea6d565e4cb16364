/*
 * Copies the reply, reads a count byte and splits the bytes after it into 6-byte SNIDs.
 */
using System;
using System.Collections.Generic;
using SolsaRio.SNIDs;

namespace RequestStructs
{
    public class GetSerialsResponce
    {
        public GetSerialsResponce(byte[] data)
        {
            if (data == null || data.Length < 1)
                return;

            Data = new byte[data.Length];
            data.CopyTo(Data, 0);

            Count = Data[0];
            Serials = new List<SNID>();

            // The loop is bounded by the byte count, not by Count; e.g. 14 bytes gives SNIDs at
            // offsets 1 and 7 and ignores byte 13.
            for (int i = 1; i + 6 <= Data.Length; i += 6)
            {
                var sn = new SNID(Data, i);
                Serials.Add(sn);
            }
        }

        public byte Count { get; set; }
        public List<SNID> Serials { get; set; }

        public byte[] Data { get; set; }
    }
}
