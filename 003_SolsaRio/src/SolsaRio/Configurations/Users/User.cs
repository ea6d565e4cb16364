using System;
using System.Collections.Generic;
using SolsaRio.Enums;

namespace SolsaRio.Configurations.Users
{
    /// <summary>
    /// Пользователь системы. Record layout: u8 total length, u16 number, u16 flags (low 3 bits =
    /// access-level count), one byte per access level, then the optional PIN (u32), Touch Memory
    /// key (8 bytes, most significant first), Wiegand key (3 bytes), phone (u16 filters + 8-byte
    /// BCD) and name, each present by its flag.
    /// </summary>
    public sealed class User : ConfigObjectBase
    {
        #region Constants

        /// <summary>
        /// Header size: length byte, 2-byte number and 2-byte flags.
        /// </summary>
        public const int DATALENGTH = 5;

        #endregion

        #region Private Fields

        private ushort _number = 1;
        private uint _pinCode;
        private ulong _touchMemory;
        private uint _wiegand;
        private string _name;
        private ulong _phoneNumber;

        #endregion

        #region Constructors

        public User() : base(new byte[DATALENGTH])
        {
            setDefaultProperties();
        }

        public User(ushort number) : this()
        {
            Number = number;
        }

        public User(byte[] data) : base(data)
        {
            SetData(Data);
        }

        #endregion

        #region Properties

        protected override ConfigType ConfigType => ConfigType.USER;

        /// <summary>
        /// Битовое поле флагов пользователя.
        /// </summary>
        public UserFlag UserFlags { get; set; }

        /// <summary>
        /// Номера уровней доступа.
        /// </summary>
        public List<ushort> AccessLevels { get; private set; } = new List<ushort>();

        /// <summary>
        /// Номер пользователя. Zero is ignored, so a user number is never 0.
        /// </summary>
        public ushort Number
        {
            get => _number;
            set
            {
                if (value == 0)
                    return;
                _number = value;
            }
        }

        /// <summary>
        /// PIN-код пользователя.
        /// </summary>
        public uint PinCode
        {
            get => _pinCode;
            set
            {
                _pinCode = value;
                setFlag(UserFlag.AC_FLAG_PIN_PRESENT, value != 0);
            }
        }

        /// <summary>
        /// Номер ключа Touch Memory (включая заводской код семейства).
        /// </summary>
        public ulong TouchMemory
        {
            get => _touchMemory;
            set
            {
                _touchMemory = value;
                setFlag(UserFlag.AC_FLAG_IBUTTON_PRESENT, value != 0);
            }
        }

        /// <summary>
        /// Номер ключа в формате Wiegand (24 бита).
        /// </summary>
        public uint Wiegand
        {
            get => _wiegand;
            set
            {
                _wiegand = value;
                setFlag(UserFlag.AC_FLAG_WIEGAND_PRESENT, value != 0);
            }
        }

        /// <summary>
        /// Код объекта (facility code) ключа Wiegand.
        /// </summary>
        public byte WiegandFacilityCode
        {
            get => (byte)(Wiegand >> 16);
            set => Wiegand = (Wiegand & 0x0000FFFF) | ((uint)value << 16);
        }

        /// <summary>
        /// Номер ключа в стандарте Wiegand.
        /// </summary>
        public ushort WiegandCardCode
        {
            get => (ushort)Wiegand;
            set => Wiegand = (Wiegand & 0x00FF0000) | value;
        }

        /// <summary>
        /// Имя пользователя. A name equal to the default counts as no name and is not stored.
        /// </summary>
        public string Name
        {
            get => string.IsNullOrEmpty(_name) ? DefaultName : _name;
            set
            {
                _name = value;
                setFlag(UserFlag.AC_FLAG_NAME_PRESENT, !string.IsNullOrEmpty(value) && value != DefaultName);
            }
        }

        /// <summary>
        /// Телефонный номер пользователя.
        /// </summary>
        public ulong PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                _phoneNumber = value;
                setFlag(UserFlag.AC_FLAG_PHONE_PRESENT, value != 0);
            }
        }

        /// <summary>
        /// Фильтры телефонных уведомлений.
        /// </summary>
        public PhoneFilter PhoneFilters { get; set; }

        /// <summary>
        /// Имя пользователя по умолчанию.
        /// </summary>
        public string DefaultName => "Пользователь " + Number;

        /// <summary>
        /// Пользователь хранится в памяти НСЭ.
        /// </summary>
        public bool IsLocalUser
        {
            get => UserFlags.HasFlag(UserFlag.AC_FLAG_STORED_LOCALLY);
            set => setFlag(UserFlag.AC_FLAG_STORED_LOCALLY, value);
        }

        /// <summary>
        /// Пользователю разрешено входить в консоль.
        /// </summary>
        public bool IsLoginAllow
        {
            get => UserFlags.HasFlag(UserFlag.AC_FLAG_LOG_IN_CONSOLE);
            set => setFlag(UserFlag.AC_FLAG_LOG_IN_CONSOLE, value);
        }

        /// <summary>
        /// Проверка метки караулом.
        /// </summary>
        public bool IsGuardCheck
        {
            get => UserFlags.HasFlag(UserFlag.AC_FLAG_GUARD_CHECK);
            set => setFlag(UserFlag.AC_FLAG_GUARD_CHECK, value);
        }

        #endregion

        #region Get/Set source data

        /// <summary>
        /// Возвращает формируемый бинарный пакет с пользователем.
        /// </summary>
        public override byte[] GetData()
        {
            var alCount = AccessLevels.Count;
            // Example: 2 access levels and a PIN give 5 + 2 + 4 = 11 bytes.
            var len = DATALENGTH + alCount + getAttributeSizes();
            var buf = new byte[len];
            var offset = 0;
            // The length byte wraps above 255 bytes.
            buf[offset] = (byte)len;
            offset += 1;
            BitConverter.GetBytes(Number).CopyTo(buf, offset);
            offset += 2;
            BitConverter.GetBytes((ushort)getFlags()).CopyTo(buf, offset);
            offset += 2;
            for (var i = 0; i < alCount; i++)
            {
                buf[offset] = (byte)AccessLevels[i];
                offset += 1;
            }
            // Field order PIN, TouchMemory, Wiegand, phone, name must match SetData and
            // getAttributeSizes.
            if (PinCode != 0)
            {
                BitConverter.GetBytes(PinCode).CopyTo(buf, offset);
                offset += 4;
            }
            if (TouchMemory != 0)
            {
                for (var i = 56; i >= 0; i -= 8)
                {
                    buf[offset] = (byte)(TouchMemory >> i);
                    offset += 1;
                }
            }
            if (Wiegand != 0)
            {
                buf[offset] = (byte)Wiegand;
                buf[offset + 1] = (byte)(Wiegand >> 8);
                buf[offset + 2] = (byte)(Wiegand >> 16);
                offset += 3;
            }
            if (PhoneNumber != 0)
            {
                BitConverter.GetBytes((ushort)PhoneFilters).CopyTo(buf, offset);
                offset += 2;
                Utils.Utils.ToBcd(PhoneNumber).CopyTo(buf, offset);
                offset += 8;
            }
            if (UserFlags.HasFlag(UserFlag.AC_FLAG_NAME_PRESENT))
                Utils.Utils.SetName(Name, false).CopyTo(buf, offset);

            return buf;
        }

        /// <summary>
        /// Заполняет объект из бинарного пакета.
        /// </summary>
        public override void SetData(byte[] data)
        {
            if (data == null || data.Length < DATALENGTH)
                return;
            Data = data;
            var offset = 1;

            Number = BitConverter.ToUInt16(data, offset);
            offset += 2;

            UserFlags = (UserFlag)BitConverter.ToUInt16(data, offset);
            offset += 2;

            // Access-level count comes from the low 3 flag bits, so at most 7 levels are read.
            var alCount = Utils.Utils.GetBits((byte)UserFlags, 0, 3);
            if (AccessLevels == null)
                AccessLevels = new List<ushort>();
            else
                AccessLevels.Clear();
            for (var i = 0; i < alCount; i++)
            {
                AccessLevels.Add(data[offset]);
                offset++;
            }

            if (UserFlags.HasFlag(UserFlag.AC_FLAG_PIN_PRESENT))
            {
                PinCode = BitConverter.ToUInt32(data, offset);
                offset += 4;
            }
            else
                PinCode = 0;

            if (UserFlags.HasFlag(UserFlag.AC_FLAG_IBUTTON_PRESENT))
            {
                ulong tm = 0;
                for (var i = 56; i >= 0; i -= 8)
                {
                    tm |= (ulong)data[offset] << i;
                    offset++;
                }
                TouchMemory = tm;
            }
            else
                TouchMemory = 0;

            if (UserFlags.HasFlag(UserFlag.AC_FLAG_WIEGAND_PRESENT))
            {
                Wiegand = data[offset] | ((uint)data[offset + 1] << 8) | ((uint)data[offset + 2] << 16);
                offset += 3;
            }
            else
                Wiegand = 0;

            if (UserFlags.HasFlag(UserFlag.AC_FLAG_PHONE_PRESENT))
            {
                PhoneFilters = (PhoneFilter)BitConverter.ToUInt16(data, offset);
                offset += 2;
                var telbuf = new byte[8];
                Array.Copy(data, offset, telbuf, 0, telbuf.Length);
                PhoneNumber = Utils.Utils.FromBcd(telbuf);
                offset += 8;
            }
            else
            {
                defaultFilter();
                PhoneNumber = 0;
            }

            // The name takes all remaining bytes, so it must be the last field.
            if (UserFlags.HasFlag(UserFlag.AC_FLAG_NAME_PRESENT))
                Name = Utils.Utils.GetName(data, offset, data.Length - offset);
            else
                Name = "";
        }

        #endregion

        #region Methods

        public override string ToString() => Name;

        /// <summary>
        /// Устанавливает имя пользователя по умолчанию.
        /// </summary>
        public void SetDefaultName() => Name = DefaultName;

        private void setDefaultProperties()
        {
            // New users are marked as stored locally by default.
            IsLocalUser = true;
            AccessLevels = new List<ushort>();
            defaultFilter();
        }

        private void setFlag(UserFlag flag, bool value)
        {
            if (value)
                UserFlags |= flag;
            else
                UserFlags &= ~flag;
        }

        private int getAttributeSizes()
        {
            var r = 0;
            if (UserFlags.HasFlag(UserFlag.AC_FLAG_PIN_PRESENT))
                r += 4;
            if (UserFlags.HasFlag(UserFlag.AC_FLAG_IBUTTON_PRESENT))
                r += 8;
            if (UserFlags.HasFlag(UserFlag.AC_FLAG_WIEGAND_PRESENT))
                r += 3;
            if (UserFlags.HasFlag(UserFlag.AC_FLAG_NAME_PRESENT))
                r += Utils.Utils.SetName(Name, false).Length;
            if (UserFlags.HasFlag(UserFlag.AC_FLAG_PHONE_PRESENT))
                r += 10;
            return r;
        }

        /// <summary>
        /// Keeps flag bits 3-15 and puts the access-level count, capped at 7, into bits 0-2.
        /// </summary>
        private UserFlag getFlags()
        {
            var alCount = Math.Min(AccessLevels.Count, 7);
            return (UserFlag)(((uint)UserFlags & 0xFFF8) | (uint)alCount);
        }

        private void defaultFilter()
        {
            PhoneFilters = PhoneFilter.fires | PhoneFilter.alarms | PhoneFilter.faults;
        }

        #endregion
    }
}
