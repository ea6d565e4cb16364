/*
 * Parses a file-write reply tolerantly: each header field is read only when the array is long
 * enough to hold it, and otherwise keeps its zero default.
 */
using System;
using SolsaRio.Enums;

namespace SolsaRio.ReguestResponce
{
  internal struct FileWriteResponce
  {
    public FileIDS ID { get; private set; }

    private ushort Rzrv { get; }
    /// <summary>
    /// Признак конца файла.
    /// </summary>
    public bool IsEOF { get; private set; }

    /// <summary>
    /// Адрес следующей записи.
    /// </summary>
    /// <example>
    /// Для файла событий адрес следующего события.
    /// </example>
    public uint AddrNextWrite { get; private set; }

    public FileWriteResponce(byte[] data) : this()
    {
      Rzrv = 0;
      ID = 0;
      AddrNextWrite = 0;
      IsEOF = false;
      // A null array leaves every field at its default.
      if (data == null)
      {
        return;
      }
      if (data.Length >= 2)
      {
        ID = (FileIDS)BitConverter.ToUInt16(data, 0);
      }
      if (data.Length >= 4)
      {
        Rzrv = BitConverter.ToUInt16(data, 2);
      }
      // A 6-byte reply yields ID and the reserved word, but AddrNextWrite stays 0; IsEOF is never
      // taken from the data.
      if (data.Length >= 8)
      {
        AddrNextWrite = BitConverter.ToUInt32(data, 4);
      }
    }
  }
}
