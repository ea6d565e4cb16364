using System;
using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace SolsaRio.ReguestResponce
{
  /// <summary>
  /// Команда управления объектом: SNID объекта (6 байт), код команды (2), номер пользователя (2)
  /// и дополнительный параметр (4).
  /// </summary>
  internal struct SendCommandRequest
  {
    /// <summary>
    /// Объект управления.
    /// </summary>
    public SNID Object { get; set; }

    /// <summary>
    /// Код команды.
    /// </summary>
    public CMDCODE Command { get; set; }

    /// <summary>
    /// Номер пользователя.
    /// </summary>
    public ushort UserID { get; set; }

    /// <summary>
    /// Дополнительный параметр команды.
    /// </summary>
    public uint Addition { get; set; }

    public SendCommandRequest(SNID obj, CMDCODE command, ushort userID, uint addition) : this()
    {
      Object = obj;
      Command = command;
      UserID = userID;
      Addition = addition;
    }

    /// <summary>
    /// Возвращает запрос в виде массива байтов.
    /// </summary>
    public byte[] RequestData
    {
      get
      {
        var data = new byte[SNID.Length + 2 + 2 + 4];
        Array.Copy(Object.Data, Object.Index, data, 0, SNID.Length);
        BitConverter.GetBytes((ushort)Command).CopyTo(data, 6);
        BitConverter.GetBytes(UserID).CopyTo(data, 8);
        BitConverter.GetBytes(Addition).CopyTo(data, 10);
        return data;
      }
    }
  }
}
