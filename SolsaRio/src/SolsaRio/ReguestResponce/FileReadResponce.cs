/*
 * Parses a file-read reply: an 8-byte header of ID, reserved byte, length and next read address,
 * followed by the data block.
 */
using System;
using SolsaRio.Enums;

namespace SolsaRio.ReguestResponce
{
  public struct FileReadResponce
  {
    public FileIDS ID;
    byte rzrv;
    public byte Length;
    public uint AddrNextRead;
    public byte[] Data;

    public FileReadResponce(byte[] data)
    {
      rzrv = 0;
      ID = 0;
      Length = 0;
      AddrNextRead = 0;
      Data = null;

      ID = (FileIDS)BitConverter.ToUInt16(data, 0);
      rzrv = data[2];
      Length = data[3];
      AddrNextRead = BitConverter.ToUInt32(data, 4);
      // Byte 3 sets how much is copied; a Length of 16 copies bytes 8–23.
      Data = new byte[Length];
      Array.Copy(data, 8, Data, 0, Length);
    }
  }
}
