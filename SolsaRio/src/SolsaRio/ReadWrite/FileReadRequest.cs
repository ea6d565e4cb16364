/*
 * Builds the 8-byte request for reading a block of a file: the file ID, a reserved byte, the block
 * length and the address to read from.
 */
using System;
using System.Collections.Generic;
using SolsaRio.Data;

namespace SolsaRio.ReadWrite
{
  public struct FileReadRequest
  {
    FileIDS _ID;
    public FileIDS ID
    {
      get { return _ID; }
      set { _ID = value; }
    }

    readonly byte rzrv;
    byte _Length;
    public byte Length
    {
      get { return _Length; }
      set { _Length = value; }
    }

    uint _AddrRead;
    public uint AddrRead
    {
      get { return _AddrRead; }
      set { _AddrRead = value; }
    }

    /// <summary>
    /// Bytes 0–1 hold the ID as a ushort, byte 2 the reserved value (0 here), byte 3 Length and
    /// bytes 4–7 AddrRead, in BitConverter's byte order.
    /// </summary>
    public byte[] Packet
    {
      get
      {
        List<byte> data = new List<byte>(8);
        data.AddRange(BitConverter.GetBytes((ushort)ID));
        data.Add(rzrv);
        data.Add(Length);
        data.AddRange(BitConverter.GetBytes(AddrRead));
        return data.ToArray();
      }
    }
  }
}
