using System;
using SolsaRio.Enums;

namespace SolsaRio.ReguestResponce
{
  /// <summary>
  /// Serialized as 8-byte header followed by Data.
  /// </summary>
  internal struct FileWriteRequest
  {
    /// <summary>
    /// Код файла.
    /// </summary>
    public FileIDS ID { get; set; }

    /// <summary>
    /// Признак конца файла.
    /// </summary>
    public bool IsEOF { get; set; }

    /// <summary>
    /// Размер блока данных.
    /// </summary>
    public byte Length
    {
      get
      {
        if (Data != null)
          return (byte)Data.Length;
        return 0;
      }
    }

    /// <summary>
    /// Адрес записи.
    /// </summary>
    public uint AddrWrite { get; set; }

    /// <summary>
    /// Данные.
    /// </summary>
    public byte[] Data { get; set; }

    /// <summary>
    /// Возвращает запрос в виде массива байтов.
    /// </summary>
    public byte[] CommonData
    {
      get
      {
        byte[] Data = new byte[8 + (this.Data == null ? 0 : this.Data.Length)];
        BitConverter.GetBytes((UInt16)ID).CopyTo(Data, 0);
        // 0x5B marks end of file in byte 2; otherwise 0.
        Data[2] = IsEOF ? (byte)0x5B : (byte)0x00;
        // Writes two bytes at offsets 3-4; offset 4 is then overwritten by AddrWrite on the next
        // line, so only Length's low byte survives at offset 3.
        BitConverter.GetBytes((Int16)Length).CopyTo(Data, 3);
        BitConverter.GetBytes(AddrWrite).CopyTo(Data, 4);
        if (this.Data != null)
          Array.Copy(this.Data, 0, Data, 8, this.Data.Length);
        return Data;
      }
    }
  }
}
