using System;

namespace SolsaRio.RequestStructs
{
  /// <summary>
  /// Версия НСЭ.
  /// </summary>
  [Serializable]
  public struct SUVersion
  {
    /// <summary>
    /// Номер НСЭ.
    /// </summary>
    public uint SN { get; set; }
    /// <summary>
    /// Версия программы.
    /// </summary>
    public ushort AppVersion { get; set; }
    /// <summary>
    /// Версия бут-кода.
    /// </summary>
    public ushort BootVersion { get; set; }
    /// <summary>
    /// Версия оборудования.
    /// </summary>
    public ushort HardVersion { get; set; }

    /// <summary>
    /// data must have at least 10 bytes: serial at 0, app version at 4, boot at 6, hardware at 8.
    /// </summary>
    public SUVersion(byte[] data) : this()
    {
      SN = BitConverter.ToUInt32(data, 0);
      AppVersion = BitConverter.ToUInt16(data, 4);
      BootVersion = BitConverter.ToUInt16(data, 6);
      HardVersion = BitConverter.ToUInt16(data, 8);
    }
  }
}
