/*
 * Views a 6-byte device identifier inside a byte buffer: a 32-bit serial number at the offset,
 * followed by a 16-bit ID, both in BitConverter's machine byte order. Index can be set, so one
 * object can be moved across a buffer that holds several identifiers. A null buffer reads as 0 and
 * ignores writes.
 */
using System;

namespace SolsaRio.SNIDs
{
    public class SNID {
        public const int Length = 6;

        public int Index { get; set; }
        public byte[] Data { get; }

        public SNID(byte[] data, int index) {
            Index = index;
            this.Data = data;
        }

        public SNID(byte[] data) : this(data, 0) { }

        /// <summary>
        /// The literal 0 cannot convert to byte[], so this constructor and the parameterless one
        /// use the (uint, ushort) overload and get their own zeroed 6-byte array.
        /// </summary>
        public SNID(ushort id) : this(0, id) { }

        /// <summary>
        /// SNID 0 (also lets settings that hold a SNID go through XmlSerializer).
        /// </summary>
        public SNID() : this(0, 0) { }

        public ushort ID {
            get => Data == null ? (ushort)0 : BitConverter.ToUInt16(Data, sizeof(uint) + Index);
            set {
                if (Data != null)
                    BitConverter.GetBytes(value).CopyTo(Data, sizeof(uint) + Index);
            }
        }

        public SNID(uint sn, ushort id) {
            Index = 0;
            Data = new byte[Length];
            SerialNumber = sn;
            ID = id;
        }

        public uint SerialNumber {
            get => Data == null ? 0U : BitConverter.ToUInt32(Data, Index);
            set {
                if (Data != null)
                    BitConverter.GetBytes(value).CopyTo(Data, Index);
            }
        }

        public override bool Equals(object obj) {
            if (!(obj is SNID)) return false;
            var p = (SNID)obj;
            return p.ID == this.ID && p.SerialNumber == this.SerialNumber;
        }

        public override int GetHashCode() {
            // Hashes the sum of ID and SerialNumber, so objects that Equals treats as equal share
            // a hash.
            return (this.ID + this.SerialNumber).GetHashCode();
        }

        public override string ToString() {
            return $"ID: {ID:x}; SN: {SerialNumber:x}";
        }
    }
}
