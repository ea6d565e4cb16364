using System;
using System.Collections.Generic;
using System.Linq;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace SolsaRio.Configurations.Users
{
  /// <summary>
  /// Пользователь системы.
  /// </summary>
  public class UserDB : ConfigObjectBase
  {
		/// <summary>
		/// используются ли 2-хбайтные номера метки
		/// доступов.
		/// </summary>
		public bool TwoByteAccessLevels { get; }

    #region Local Fields

    /// <summary>
    /// Номер пользователя.
    /// </summary>
    private ushort _number = 1;
    /// <summary>
    /// PIN-код пользователя.
    /// </summary>
    private uint _pin_Code;
    /// <summary>
    /// Номер ключа Touch Memory (включая заводской код семейства).
    /// </summary>
    private ulong _touchMemory;
    /// <summary>
    /// Номер ключа в формате Wiegand.
    /// </summary>
    private uint _wiegand;
    /// <summary>
    /// Имя пользователя.
    /// </summary>
    private string _name;
    /// <summary>
    /// Телефонный номер пользователя.
    /// </summary>
    private ulong _phoneNumber;

    /// <summary>
    /// Header size: length byte, 2-byte number and 2-byte flags.
    /// </summary>
    public const int DATALENGTH = 5;

    #endregion Local Fields

    #region AC FLAGS / Internal Opertions

    /// <summary>
    /// Битовое поле флагов пользователя.
    /// </summary>
    public UserFlag UserFlags { get; set; }

    /// <summary>
    /// Номера меток доступа.
    /// </summary>
    public List<ushort> AccessLevels { get; private set; } = new List<ushort>();


    #endregion AC FLAGS / Internal Opertions

    #region Public Properties

    /// <summary>
    /// Номер пользователя.
    /// </summary>
    public ushort Number {
      get
      {
        return _number;
      }
      set {
        // Zero is ignored, so a user number is never 0; default is 1.
        if (value == 0)
            return;
        _number = value; } }

    /// <summary>
    /// PIN-код пользователя.
    /// </summary>
    public uint PinCode
    {
      get { return _pin_Code; }
      set
      {
        _pin_Code = value;
        // Each credential setter keeps its PRESENT flag in step with the value, since GetData
        // sizes and writes fields by those flags.
        if (value == 0 && UserFlags.HasFlag(UserFlag.AC_FLAG_PIN_PRESENT))
          UserFlags -= (ushort)UserFlag.AC_FLAG_PIN_PRESENT;
        else if (value != 0 && !UserFlags.HasFlag(UserFlag.AC_FLAG_PIN_PRESENT))
          UserFlags |= UserFlag.AC_FLAG_PIN_PRESENT;
      }
    }

    /// <summary>
    /// Номер ключа Touch Memory (включая заводской код семейства).
    /// </summary>
    public ulong TouchMemory
    {
      get { return _touchMemory; }
      set
      {
        _touchMemory = value;
        if (value == 0 && (UserFlags & UserFlag.AC_FLAG_IBUTTON_PRESENT) == UserFlag.AC_FLAG_IBUTTON_PRESENT)
          UserFlags -= (ushort)UserFlag.AC_FLAG_IBUTTON_PRESENT;
        else if (value != 0 && (UserFlags & UserFlag.AC_FLAG_IBUTTON_PRESENT) != UserFlag.AC_FLAG_IBUTTON_PRESENT)
          UserFlags |= UserFlag.AC_FLAG_IBUTTON_PRESENT;
      }
    }

    /// <summary>
    /// Номер ключа в формате Wiegand.
    /// </summary>
    public uint Wiegand
    {
      get { return _wiegand; }
      set
      {
        _wiegand = value;
        if (value == 0 && (UserFlags & UserFlag.AC_FLAG_WIEGAND_PRESENT) == UserFlag.AC_FLAG_WIEGAND_PRESENT)
          UserFlags -= (ushort)UserFlag.AC_FLAG_WIEGAND_PRESENT;
        else if (value != 0 && (UserFlags & UserFlag.AC_FLAG_WIEGAND_PRESENT) != UserFlag.AC_FLAG_WIEGAND_PRESENT)
          UserFlags |= UserFlag.AC_FLAG_WIEGAND_PRESENT;
      }
    }
    /// <summary>
    /// Код объекта (facility code) ключа Wiegand.
    /// </summary>
    public byte WiegandFacilityCode { get { return (byte)(Wiegand >> 16); } set { Wiegand = (Wiegand & 0x0000FFFF) | ((uint)value << 16); } }

    /// <summary>
    /// Номер ключа в стандарте Wiegand.
    /// </summary>
    public UInt16 WiegandCardCode { get { return (ushort)Wiegand; } set { Wiegand = (Wiegand & 0x00FF0000) | value; } }

    /// <summary>
    /// Имя пользователя.
    /// </summary>
    public string Name
    {
      get
      {
        if (!string.IsNullOrEmpty(_name))
          return _name;
        else
          return DefaultName;
      }
      set
      {
        _name = value;
        // A name equal to the default counts as no name, so the NAME_PRESENT flag is cleared and
        // it is not written to the device.
        if (_name == DefaultName)
          value = null;
        if (string.IsNullOrEmpty(value) && (UserFlags & UserFlag.AC_FLAG_NAME_PRESENT) == UserFlag.AC_FLAG_NAME_PRESENT)
          UserFlags -= (ushort)UserFlag.AC_FLAG_NAME_PRESENT;
        else if (!string.IsNullOrEmpty(value) && (UserFlags & UserFlag.AC_FLAG_NAME_PRESENT) != UserFlag.AC_FLAG_NAME_PRESENT)
          UserFlags |= UserFlag.AC_FLAG_NAME_PRESENT;
      }
    }

    /// <summary>
    /// Телефонный номер пользователя.
    /// </summary>
    public ulong PhoneNumber
    {
      get { return _phoneNumber; }
      set
      {
        _phoneNumber = value;
        if (value == 0 && (UserFlags & UserFlag.AC_FLAG_PHONE_PRESENT) == UserFlag.AC_FLAG_PHONE_PRESENT)
          UserFlags -= (ushort)UserFlag.AC_FLAG_PHONE_PRESENT;
        else if (value != 0 && (UserFlags & UserFlag.AC_FLAG_PHONE_PRESENT) != UserFlag.AC_FLAG_PHONE_PRESENT)
          UserFlags |= UserFlag.AC_FLAG_PHONE_PRESENT;
      }
    }

    /// <summary>
    /// Фильтры телефонных уведомлений.
    /// </summary>
    public PhoneFilter PhoneFilters { get; set; }

    /// <summary>
    /// Имя пользователя по умолчанию.
    /// </summary>
    public string DefaultName => "Пользователь " + Number.ToString();

    /// <summary>
    /// PARALLEL_RBC2017
    ///  Пользователь хранится в памяти НСЭ.
    /// </summary>
    public bool IsLocalUser
    {
      get
      {
        return (UserFlags & UserFlag.AC_FLAG_STORED_LOCALLY) == UserFlag.AC_FLAG_STORED_LOCALLY;
      }
      set
      {
        if (value && (UserFlags & UserFlag.AC_FLAG_STORED_LOCALLY) != UserFlag.AC_FLAG_STORED_LOCALLY)
          UserFlags |= UserFlag.AC_FLAG_STORED_LOCALLY;
        else if (!value && (UserFlags & UserFlag.AC_FLAG_STORED_LOCALLY) == UserFlag.AC_FLAG_STORED_LOCALLY)
          UserFlags -= (ushort)UserFlag.AC_FLAG_STORED_LOCALLY;
      }
    }

    /// <summary>
    /// PARALLEL_RBC2017
    /// Пользователю разрешено входить в консоль 
    /// </summary>
    public bool IsLoginAllow
    {
      get
      {
        return (UserFlags & UserFlag.AC_FLAG_LOG_IN_CONSOLE) == UserFlag.AC_FLAG_LOG_IN_CONSOLE;
      }
      set
      {
        if (value && (UserFlags & UserFlag.AC_FLAG_LOG_IN_CONSOLE) != UserFlag.AC_FLAG_LOG_IN_CONSOLE)
          UserFlags |= UserFlag.AC_FLAG_LOG_IN_CONSOLE;
        else if (!value && (UserFlags & UserFlag.AC_FLAG_LOG_IN_CONSOLE) == UserFlag.AC_FLAG_LOG_IN_CONSOLE)
          UserFlags -= (ushort)UserFlag.AC_FLAG_LOG_IN_CONSOLE;
      }
    }

    /// <summary>
    /// PARALLEL_RBC2017
    /// Флаг, указывающий, что при использовании метки с данным номером проверку
    /// метки карауломпроводить не требуется.
    /// </summary>
    public bool IsGuardCheck
    {
      get
      {
        return (UserFlags & UserFlag.AC_FLAG_GUARD_CHECK) == UserFlag.AC_FLAG_GUARD_CHECK;
      }
      set
      {
        if (value && (UserFlags & UserFlag.AC_FLAG_GUARD_CHECK) != UserFlag.AC_FLAG_GUARD_CHECK)
          UserFlags |= UserFlag.AC_FLAG_GUARD_CHECK;
        else if (!value && (UserFlags & UserFlag.AC_FLAG_GUARD_CHECK) == UserFlag.AC_FLAG_GUARD_CHECK)
          UserFlags -= (ushort)UserFlag.AC_FLAG_GUARD_CHECK;
      }
    }
    #endregion Public Properties
    #region ctor
    /// <summary>
    /// Конструктор.
    /// </summary>
    public UserDB(bool WideAccessLevels) : base(new byte[5])
    {
			// Set before SetDefaultProperties; access-level width is fixed per instance.
			TwoByteAccessLevels = WideAccessLevels;
			SetDefaultProperties();
    }

    /// <summary>
    /// Создает заполненный экземпляр.
    /// </summary>
    /// <param name="number">Номер пользователя</param>
    public UserDB(UInt16 number, bool wideAccessLevels) : this(wideAccessLevels)
    {
      Number = number;
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="data">Получаемые данные о пользователе.</param>
    public UserDB(byte[] data, bool wideAccessLevels) : base(data)
    {
			TwoByteAccessLevels = wideAccessLevels;
      SetData(Data);
    }
    #endregion

    #region Main Operations

    /// <summary>
    /// Записывает экземпляр на объект. Подключение к объекту должно быть
    /// установлено.
    /// </summary>
    /// <param name="link">Подключение к объекту.</param>
    public string DoWrite(IDeviceConnection link)
    {
      var result = link.WriteUser(new User(GetData())).Result;
      if (result == null)
        return "Ошибка при записи пользователя";
      return result.Msg;
    }

    /// <summary>
    /// Заполняет пользователя из базы на устройстве. Требуется, чтобы пользователь
    /// с указанным номером существовал в базе устройства.
    /// </summary>
    /// <param name="link">Подключение к объекту.</param>
    public void DoRead(IDeviceConnection link)
    {
      var result = link.Read.OneUser(Number).Result;
      if (result.IsSuccessful)
      {
        Data = result.Result.GetData();
        SetData(Data);
      }
    }

    /// <summary>
    /// Выполняет удаление данного пользователя из базы пользователей
    /// на объекте. Номер пользователя указывается в свойстве
    /// <see cref="Number"/>
    /// </summary>
    public string DoDelete(IDeviceConnection link)
    {
      return link.DeleteUser(new User(Number)).Result.Msg;
    }
    #endregion Main Operations

    #region Get/Set source data
    /// <summary>
    /// Возвращает формируемый бинарный пакет с пользователем.
    /// </summary>
    public override byte[] GetData()
    {
      var alCount = Math.Min(AccessLevels.Count, 7);
      // Example: 2 one-byte levels and a PIN give 5 + 4 + 2 = 11 bytes; with two-byte levels, 13.
      var len = DATALENGTH + getAttributeSizes() + alCount;
			if (TwoByteAccessLevels)
				len += alCount;
      var buf = new byte[len];
      var offset = 0;
      // The length byte wraps above 255 bytes.
      buf[offset] = (byte)len;
      offset += 1;
      BitConverter.GetBytes(Number).CopyTo(buf, offset);
      offset += 2;
      // Low 3 bits of the flags carry the access-level count, capped at 7, and only that many
      // levels are written below so the count matches the body.
      BitConverter.GetBytes((ushort)getFlags()).CopyTo(buf, offset);
      offset += 2;
      for (var i = 0; i < alCount; i++)
      {
				if (TwoByteAccessLevels)
				{
					buf[offset] = (byte)(AccessLevels[i] & 0xFF);
					offset += 1;
					buf[offset] = (byte)(AccessLevels[i] >> 8);
					offset += 1;
				}
				else
				{
        	buf[offset] = (byte)AccessLevels[i];
        	offset += 1;
				}
      }
      // Field order PIN, TouchMemory, Wiegand, phone, name must match SetData and
      // getAttributeSizes.
      if (PinCode != 0)
      {
        BitConverter.GetBytes(PinCode).CopyTo(buf, offset);
        offset += 4;
      }
      // TouchMemory is written most significant byte first, unlike PIN and Wiegand.
      if (TouchMemory != 0)
        offset = getTouchMemory(buf, offset);
      if (Wiegand != 0)
        offset=getWiegand(buf, offset);
      if (PhoneNumber != 0)
      {
        BitConverter.GetBytes((UInt16)PhoneFilters).CopyTo(buf, offset);
        offset += 2;

        SolsaRioUtils.ToBcd(PhoneNumber).CopyTo(buf, offset);
        offset += 8;
      }
      if ((UserFlags & UserFlag.AC_FLAG_NAME_PRESENT) == UserFlag.AC_FLAG_NAME_PRESENT)
      {
        SolsaRioUtils.SetName(Name, false).CopyTo(buf, offset);
      }

      return buf;
    }

    /// <summary>
    /// Заполняет объект из бинарного пакета.
    /// </summary>
    /// <param name="data">Бинарный пакет.</param>
    public override void SetData(byte[] data)
    {     
      var buf = data;
      if (buf == null || buf.Length < DATALENGTH)
        return;
      int offset = 0;
      offset++;

      Number = BitConverter.ToUInt16(buf, offset);
      offset += 2;

      UserFlags = (UserFlag)BitConverter.ToUInt16(buf, offset);
      offset += 2;

      // Access-level count comes from the low 3 flag bits, so at most 7 levels are read.
      var alCount = SolsaRioUtils.GetBits((byte)UserFlags, 00, 3);

      if (AccessLevels==null)
        AccessLevels = new List<ushort>();
      else
        AccessLevels.Clear();
      for (var i = 0; i < alCount; i++)
      {
				if (TwoByteAccessLevels)
				{
					// Two-byte levels are low byte first, matching GetData.
					AccessLevels.Add((ushort)(buf[offset]+(buf[offset+1]<<8)));
					offset += 2; 
				}
				else
				{
        	AccessLevels.Add(buf[offset]);
        	offset++; 
				}
      }
      if ((UserFlags & UserFlag.AC_FLAG_PIN_PRESENT) == UserFlag.AC_FLAG_PIN_PRESENT)
      {
        // No length checks here: a body shorter than the flags announce throws.
        PinCode = BitConverter.ToUInt32(buf, offset);
        offset += 4;
      }
      else
        PinCode = 0;

      if ((UserFlags & UserFlag.AC_FLAG_IBUTTON_PRESENT) == UserFlag.AC_FLAG_IBUTTON_PRESENT)
      {
        TouchMemory = 0;
        for (int i = 56; i >= 0; i -= 8)
        {
          TouchMemory |= (UInt64)buf[offset] << i;
          offset++;
        }
      }
      else
        TouchMemory = 0;

      if ((UserFlags & UserFlag.AC_FLAG_WIEGAND_PRESENT) == UserFlag.AC_FLAG_WIEGAND_PRESENT)
      {
        Wiegand = 0;
        Wiegand |= buf[offset];
        offset++;

        Wiegand |= (uint)buf[offset] << 8;
        offset++;

        Wiegand |= (uint)buf[offset] << 16;
        offset++;
      }
      else
        Wiegand = 0;

      if ((UserFlags & UserFlag.AC_FLAG_PHONE_PRESENT) == UserFlag.AC_FLAG_PHONE_PRESENT)
      {
        PhoneFilters = (PhoneFilter)(BitConverter.ToUInt16(buf, offset));
        offset += 2;

        byte[] telbuf = new byte[8];
        Array.Copy(buf, offset, telbuf, 0, telbuf.Length);
        PhoneNumber = SolsaRioUtils.FromBcd(telbuf);

        offset += 8;
      }
      else
      {
        // Without a phone, filters go back to the default fire, alarm and fault set.
        defaultFilter();
        PhoneNumber = 0;
      }

      if ((UserFlags & UserFlag.AC_FLAG_NAME_PRESENT) == UserFlag.AC_FLAG_NAME_PRESENT)
      {
        // The name takes all remaining bytes, so it must be the last field.
        Name = SolsaRioUtils.GetName(buf, offset, buf.Length - offset);
      }
      else
        Name = "";
    }
    #endregion Get/Set source data
    /// <summary>
    /// Возвращает описание пользователя.
    /// </summary>
    /// <returns></returns>
    public override string ToString() => Name;

    /// <summary>
    /// Устанавливает имя пользователя по-умолчанию.
    /// </summary>
    public void SetDefaultName() => Name = DefaultName;
    /// <summary>
    /// Хранится в памяти НСЭ 
    /// </summary>
    private void SetDefaultProperties()
    {
      // New users are marked as stored locally by default.
      IsLocalUser = true;
      AccessLevels = new List<ushort>();
      defaultFilter();
    }
    /// <summary>
    /// Возвращает суммарный размер атрибутов пользователя.
    /// </summary>
    /// <returns></returns>
    private int getAttributeSizes()
    {
      var r = 0;
      if ((UserFlags & UserFlag.AC_FLAG_PIN_PRESENT) == UserFlag.AC_FLAG_PIN_PRESENT)
        r += 4;
      if ((UserFlags & UserFlag.AC_FLAG_IBUTTON_PRESENT) == UserFlag.AC_FLAG_IBUTTON_PRESENT)
        r += 8;
      if ((UserFlags & UserFlag.AC_FLAG_WIEGAND_PRESENT) == UserFlag.AC_FLAG_WIEGAND_PRESENT)
        r += 3;
      if ((UserFlags & UserFlag.AC_FLAG_NAME_PRESENT) == UserFlag.AC_FLAG_NAME_PRESENT)
        r += SolsaRioUtils.SetName(Name, false).Length;
      if ((UserFlags & UserFlag.AC_FLAG_PHONE_PRESENT) == UserFlag.AC_FLAG_PHONE_PRESENT)
        r += 10;
      return r;
    }

    /// <summary>
    /// Возвращает флаги пользователя.
    /// </summary>
    /// <returns></returns>
    private UserFlag getFlags()
    {
      var TempFlags = UserFlags;
      byte alCount = (byte)AccessLevels.Count;
      if (alCount >= 8)
        alCount = 7;
      // Keeps flag bits 3-15 and replaces bits 0-2 with the count; example 10 levels gives count
      // 7.
      return (UserFlag)(((UInt32)TempFlags & 0xFFF8) | alCount);
    }
    /// <summary>
    /// Записывает номер ключа Touch Memory в буфер.
    /// </summary>
    private int getTouchMemory(byte[] buffer, int offset)
    {
      return getTouchMemory(buffer, offset, TouchMemory);
    }
    /// <summary>
    /// Записывает номер ключа Touch Memory в буфер.
    /// </summary>
    private static int getTouchMemory(byte[] buffer, int offset, ulong tm)
    {
      for (var i = 56; i >= 0; i -= 8)
      {
        buffer[offset] = (byte)(tm >> i);
        offset += 1;
      }
      return offset;
    }

    /// <summary>
    /// Writes the 24-bit Wiegand value low byte first, 3 bytes.
    /// </summary>
    private int getWiegand(byte[] buffer, int offset)
    {
      buffer[offset] = (byte)Wiegand;
      offset += 1;

      buffer[offset] = (byte)(Wiegand >> 8);
      offset += 1;

      buffer[offset] = (byte)(Wiegand >> 16);
      offset += 1;

      return offset;
    }
    /// <summary>
    /// Фильтр по умолчанию
    /// </summary>
    private void defaultFilter()
    {
      PhoneFilters = (PhoneFilter)0;

      PhoneFilters |= PhoneFilter.fires;  // All fires
      PhoneFilters |= PhoneFilter.alarms;  // All alarms
      PhoneFilters |= PhoneFilter.faults;  // All faults
    }
  }
}
