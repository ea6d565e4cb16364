/*
 * Reads and writes two 16-bit fields directly inside a byte buffer: ND sits at the offset and ID
 * two bytes after it. The buffer can be a slice of a larger packet or a new 6-byte array. Values
 * use BitConverter's machine byte order, and a null buffer reads as 0 and ignores writes.
 */
using System;

namespace SolsaRio.SNIDs
{
    public sealed class NDID {
        public const int DATALENGTH = 4;
        public const int SNIDLength = 6;
        public byte[] Data { get; }
        internal int Index { get; }

        /// <summary>
        /// Keeps the caller's array, so setting ND or ID writes straight into it at Index and Index
        /// + 2.
        /// </summary>
        public NDID(byte[] data, int index) {
            Index = index;
            Data = data;
        }

        public NDID(ushort nd, ushort id) {
            Index = 0;
            Data = new byte[SNIDLength];
            ND = nd;
            ID = id;
        }

        public ushort ND {
            get => Data == null ? (ushort)0 : BitConverter.ToUInt16(Data, Index);
            set {
                if (Data != null)
                    BitConverter.GetBytes(value).CopyTo(Data, Index);
            }

        }

        public ushort ID {
            get => Data == null ? (ushort)0 : BitConverter.ToUInt16(Data, sizeof(ushort) + Index);
            set {
                if (Data != null)
                    BitConverter.GetBytes(value).CopyTo(Data, sizeof(ushort) + Index);
            }

        }

        public override bool Equals(object obj) {
            if (!(obj is NDID p))
                return false;
            return p.ID == this.ID && p.ND == this.ND;
        }

        public override int GetHashCode() {
            // ID and ND are added as ints, so ID 1/ND 2 and ID 2/ND 1 get the same hash.
            return (this.ID + this.ND).GetHashCode();
        }

        public override string ToString() {
            return $"ID: {ID:x}; ND: {ND:x}";
        }
    }
}
