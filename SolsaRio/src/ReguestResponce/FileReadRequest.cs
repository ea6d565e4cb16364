using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolsaRio.Enums;

namespace ReguestResponce
{
    /// <summary>
    /// Request to read Length bytes of file ID starting at offset AddrRead.
    /// </summary>
    public struct FileReadRequest
    {
        private FileIDS id;
        private readonly byte rzrv;
        private byte len;
        private uint addr;

        /// <summary>
        /// File ID
        /// </summary>	
        public FileIDS ID { get => id; set => id = value; }
        
        /// <summary>
        /// Length to read
        /// </summary>
        public byte Length { get => len; set => len = value; }
        
        /// <summary>
        /// Offset of the read starting point
        /// </summary>
        public uint AddrRead { get => addr; set => addr = value; }

        /// <summary>
        /// Packet, that will be sent to device
        /// </summary>
        public byte[] Packet
        {
            // Layout is 8 bytes: 2-byte file ID, 1 reserved byte that stays zero because nothing
            // assigns it, 1-byte length, 4-byte offset, multi-byte values in machine byte order.
            // For example, length 16 at offset 256 gives bytes 4 to 7 as 00 01 00 00.
            get
            {
                var list = new List<byte>(8);
                list.AddRange(BitConverter.GetBytes((ushort)ID));
                list.Add(rzrv);
                list.Add(Length);
                list.AddRange(BitConverter.GetBytes(AddrRead));
                return list.ToArray();
            }
        }
    }
}
