using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;

namespace SolsaRio.Utils
{
    /// <summary>
    /// Вспомогательные функции библиотеки: биты, BCD, имена, файлы конфигурации.
    /// </summary>
    public static class Utils
    {
        #region Constants

        /// <summary>
        /// Заголовок файла конфигурации: u16 ID, u16 версия, u16 обработчик (HID), u8 тип файла,
        /// u8 резерв, u16 размер данных, u16 CRC16 данных. Все поля little-endian.
        /// </summary>
        public const int FileHeaderSize = 12;

        public const string FileExtension = ".rcf";

        /// <summary>
        /// Однобайтовая кириллица, в которой прибор хранит имена.
        /// </summary>
        private static readonly Encoding _nameEncoding = Encoding.GetEncoding(1251);

        /// <summary>
        /// Незанятая тетрада BCD-номера.
        /// </summary>
        private const byte BcdFiller = 0xA;

        private const int BcdLength = 8;

        #endregion

        #region Arrays

        /// <summary>
        /// Копирует length байт; при length &lt; 0 - сколько поместится в обоих массивах.
        /// </summary>
        public static void CopyArray(byte[] source, byte[] destination, int sourceIndex = 0, int destinationIndex = 0, int length = -1)
        {
            if (length < 0)
                length = Math.Min(source.Length - sourceIndex, destination.Length - destinationIndex);
            Array.Copy(source, sourceIndex, destination, destinationIndex, length);
        }

        public static ushort GetUshort(byte[] data, int offset) => BitConverter.ToUInt16(data, offset);

        public static void SetUshort(byte[] data, int offset, ushort value) => BitConverter.GetBytes(value).CopyTo(data, offset);

        #endregion

        #region Bits

        public static bool GetBit(byte value, int index) => (value & (1 << index)) != 0;

        public static byte SetBit(byte value, int index, bool bit)
            => bit ? (byte)(value | (1 << index)) : (byte)(value & ~(1 << index));

        /// <summary>
        /// count бит начиная с бита start, сдвинутые к младшему разряду.
        /// </summary>
        public static byte GetBits(byte value, int start, int count) => (byte)((value >> start) & ((1 << count) - 1));

        public static byte SetBits(byte value, int start, byte bits, int count)
        {
            var mask = ((1 << count) - 1) << start;
            return (byte)((value & ~mask) | ((bits << start) & mask));
        }

        #endregion

        #region BCD

        /// <summary>
        /// Номер хранится в 8 байтах по две цифры, старшая тетрада первой; незанятые тетрады
        /// равны 0xA и пропускаются.
        /// </summary>
        public static ulong FromBcd(this byte[] bcd)
        {
            ulong result = 0;
            foreach (var b in bcd)
            {
                foreach (var nibble in new[] { b >> 4, b & 0x0F })
                {
                    if (nibble > 9)
                        continue;
                    result = result * 10 + (ulong)nibble;
                }
            }
            return result;
        }

        /// <summary>
        /// Цифры пишутся с начала буфера, остаток заполняется 0xA; 0 даёт пустой номер.
        /// </summary>
        public static byte[] ToBcd(this ulong value)
        {
            var digits = value == 0 ? string.Empty : value.ToString();
            var result = new byte[BcdLength];
            for (var i = 0; i < BcdLength * 2; i++)
            {
                var nibble = i < digits.Length ? (byte)(digits[i] - '0') : BcdFiller;
                result[i / 2] |= (byte)(i % 2 == 0 ? nibble << 4 : nibble);
            }
            return result;
        }

        #endregion

        #region Names

        /// <summary>
        /// Имя с байтом длины по смещению offset.
        /// </summary>
        public static string GetName(byte[] data, int offset) => GetName(data, offset + 1, data[offset]);

        /// <summary>
        /// Имя из length байт; нули в конце отбрасываются.
        /// </summary>
        public static string GetName(byte[] data, int offset, int length) => _nameEncoding.GetString(data, offset, length).TrimEnd('\0');

        /// <summary>
        /// Байты имени, при withLength - с байтом длины впереди.
        /// </summary>
        public static byte[] SetName(string name, bool withLength)
        {
            var bytes = _nameEncoding.GetBytes(name ?? string.Empty);
            if (!withLength)
                return bytes;
            var result = new byte[bytes.Length + 1];
            result[0] = (byte)bytes.Length;
            bytes.CopyTo(result, 1);
            return result;
        }

        #endregion

        #region Config files

        /// <summary>
        /// Образ файла (заголовок и данные) и его имя на карте, например "1a.rcf".
        /// </summary>
        public static byte[] GetFileData(IFilepackable file, out string name)
        {
            name = ((ushort)file.FileID).ToString("x") + FileExtension;
            var data = file.FileData;
            if (data == null)
                return null;

            var result = new List<byte>(FileHeaderSize + data.Length);
            result.AddRange(BitConverter.GetBytes((ushort)file.FileID));
            result.AddRange(BitConverter.GetBytes(file.FileVersion));
            result.AddRange(BitConverter.GetBytes(file.FileHID));
            result.Add((byte)file.FileType);
            result.Add(0);
            result.AddRange(BitConverter.GetBytes((ushort)data.Length));
            result.AddRange(BitConverter.GetBytes(RunModule.Utils.CalcCrc(data)));
            result.AddRange(data);
            return result.ToArray();
        }

        /// <summary>
        /// Создаёт файл конфигурации из образа; false, если образ не разбирается.
        /// </summary>
        public static bool CreateFile<TFile>(byte[] data, out TFile file)
        {
            try
            {
                file = (TFile)Activator.CreateInstance(typeof(TFile), new object[] { data });
                return true;
            }
            catch (Exception)
            {
                file = default(TFile);
                return false;
            }
        }

        /// <summary>
        /// Диапазон ID файлов группы (включительно); обычный файл даёт диапазон из себя самого.
        /// </summary>
        public static (ushort from, ushort to) GetIds(FileIDS fileId)
        {
            switch (fileId)
            {
                case FileIDS.AREAS:
                    return (0x4001, 0x4FFF);
                case FileIDS.ACCESSLEVELS:
                    return (0x6000, 0x60FF);
                case FileIDS.TIMEZONES:
                    return ((ushort)FileIDS.ID_TIMEZONE_FIRST_FILE, (ushort)FileIDS.ID_TIMEZONE_LAST_FILE);
                case FileIDS.SCRIPTS:
                    return ((ushort)FileIDS.ID_SCRIPT_0, (ushort)FileIDS.ID_SCRIPT_LAST);
                case FileIDS.IP_DEVICES:
                    return (0x7001, 0x7FFF);
                case FileIDS.NET_DEVICES:
                    return (0x5001, (ushort)FileIDS.ID_DEVICE_DRIVER_LAST);
                default:
                    return ((ushort)fileId, (ushort)fileId);
            }
        }

        /// <summary>
        /// Название файла или группы для сообщений о ходе чтения и записи.
        /// </summary>
        public static string GetNameFromFileId(FileIDS fileId)
        {
            if (Enum.IsDefined(typeof(FileIDS), fileId))
                return fileId.GetString();

            var id = (ushort)fileId;
            foreach (var group in new[] { FileIDS.AREAS, FileIDS.ACCESSLEVELS, FileIDS.TIMEZONES, FileIDS.SCRIPTS, FileIDS.IP_DEVICES, FileIDS.NET_DEVICES })
            {
                var (from, to) = GetIds(group);
                if (id >= from && id <= to)
                    return $"{group.GetString()}: 0x{id:x}";
            }
            return $"Файл 0x{id:x}";
        }

        #endregion

        #region Address devices

        /// <summary>
        /// Тип адресного устройства - старший байт серийного номера.
        /// </summary>
        public static AUType GetSisType(uint serialNumber) => (AUType)(serialNumber >> 24);

        /// <summary>
        /// Собственно номер - младшие 24 бита.
        /// </summary>
        public static uint GetSerialNumber(uint serialNumber) => serialNumber & 0xFFFFFF;

        /// <summary>
        /// Устройства, адрес которых занят ещё одним устройством шлейфа.
        /// </summary>
        public static IEnumerable<SNElement> GetDublicates(IEnumerable<SNElement> elements)
            => elements.GroupBy(e => e.Address).Where(g => g.Count() > 1).SelectMany(g => g).ToList();

        /// <summary>
        /// Имя ТС адресного устройства: тип, адрес, (2) для второго шлейфа, логическое устройство.
        /// </summary>
        public static string GetTCONameByType(AUType type, ushort id)
        {
            var name = new StringBuilder();
            name.Append(type.GetString());
            name.Append(" ");
            name.Append(id.GetAddressFromSNID());
            if (id.AddrGetLineNumber() == 2)
                name.Append("(2)");
            name.Append(".");
            name.Append(id.AddrGetLogicalDevice());
            return name.ToString();
        }

        /// <summary>
        /// ТС адресного устройства на шлейфе wireNumber: по одному на логическое устройство.
        /// </summary>
        public static IEnumerable<TCO> GetTCOsBySis(SNElement device, byte wireNumber)
        {
            var outputs = getAUOutputs(device.Type);
            for (byte logic = 0; logic < getAULogicalCount(device.Type); logic++)
            {
                var type = outputs.Contains(logic) ? TCOType.ADDR_OUTPUT : TCOType.ADDR_INPUT;
                yield return new TCO(type)
                {
                    ID = TCOExtensions.AddrGetAddressAnalogID(device.Address, wireNumber, logic),
                    AUType = device.Type
                };
            }
        }

        /// <summary>
        /// Собственные ТС сетевого устройства: реле (0x2101...) и входы (0x2801...).
        /// </summary>
        public static IEnumerable<TCO> GetSystemTCOs(NetDevice device)
        {
            var (relays, inputs) = getSystemCounts(device);
            for (var i = 1; i <= relays; i++)
                yield return new TCO(TCOType.SYS_OUTPUT) { ID = (ushort)((ushort)SYSTEMTCOID.ID_RELAY | i) };
            for (var i = 1; i <= inputs; i++)
                yield return new TCO(TCOType.SYS_INPUT) { ID = (ushort)(InputIdBase | i) };
        }

        /// <summary>
        /// Входы сетевых устройств: старший байт 0x28, младший - номер входа.
        /// </summary>
        private const ushort InputIdBase = 0x2800;

        private static (int relays, int inputs) getSystemCounts(NetDevice device)
        {
            switch (device)
            {
                case SKIU01 _:
                    return (SKIU01.SKIU_RELAYS_MAX_NUM, 0);
                case SKIU02 _:
                    return (SKIU02.SKIU_RELAYS_MAX_NUM, 0);
                case SKIU06 _:
                    return (SKIU06.SKIU_RELAYS_MAX_NUM, SKIU06.SKIU_INPUTS_MAX_NUM);
                case SKSHS01 _:
                    return (0, 4);
                case SKSHS02 _:
                    return (0, 2);
                case SKSHS04 _:
                    return (0, 4);
                case SKSHS16 _:
                    return (0, SKSHS16.WIRES_NUM);
                default:
                    return (0, 0);
            }
        }

        /// <summary>
        /// Число логических устройств адресного устройства.
        /// </summary>
        private static int getAULogicalCount(AUType type)
        {
            switch (type)
            {
                case AUType.A2RPI:
                case AUType.MPT:
                case AUType.ISM1:
                    return 2;
                case AUType.ISM220:
                case AUType.ISM2:
                    return 3;
                case AUType.A2ISM2:
                    return 4;
                case AUType.ISM4:
                    return 5;
                case AUType.ISM5:
                    return 6;
                case AUType.AR5:
                    return 12;
                case AUType.NONE:
                    return 0;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Логические устройства-выходы (остальные - входы).
        /// </summary>
        private static byte[] getAUOutputs(AUType type)
        {
            switch (type)
            {
                case AUType.OSZ:
                    return new byte[] { 0 };
                case AUType.A2ISM2:
                    return new byte[] { 1, 2 };
                case AUType.MPT:
                case AUType.ISM220:
                case AUType.ISM1:
                    return new byte[] { 1 };
                case AUType.ISM2:
                    return new byte[] { 1, 2 };
                case AUType.ISM4:
                    return new byte[] { 1, 2, 3, 4 };
                case AUType.ISM5:
                    return new byte[] { 1, 2, 3, 4, 5 };
                default:
                    return new byte[0];
            }
        }

        #endregion

        #region Card codes

        /// <summary>
        /// Код ключа из дополнительных данных события: iButton - 8 байт старшим вперёд,
        /// Wiegand - младшим вперёд.
        /// </summary>
        public static ulong GetUserIdentifier(byte[] data, ReaderType type, out string result)
        {
            ulong code = 0;
            var length = Math.Min(data.Length, 8);
            if (type == ReaderType.IButton)
            {
                for (var i = 0; i < length; i++)
                    code = (code << 8) | data[i];
                result = GetIButtonString(code);
            }
            else
            {
                for (var i = length - 1; i >= 0; i--)
                    code = (code << 8) | data[i];
                result = code <= 0xFFFFFF ? GetWiegand26String(code) : GetWiegand44String(code);
            }
            return code;
        }

        public static string GetIButtonString(ulong code) => code.ToString("X16");

        /// <summary>
        /// Код объекта (старший байт 24 бит) и номер карты, например "012,34567".
        /// </summary>
        public static string GetWiegand26String(ulong code) => $"{(byte)(code >> 16):D3},{(ushort)code:D5}";

        public static string GetWiegand44String(ulong code) => (code & 0xFFFFFFFFFF).ToString("X10");

        #endregion

        #region KR-Ladoga (WIRELESS)

        // Данные команды WIRELESS: u8 операция, u32 серийный номер радиорасширителя, далее
        // параметры операции.
        private const byte WirelessStartBind = 1;
        private const byte WirelessStopBind = 2;
        private const byte WirelessRemove = 3;
        private const byte WirelessErase = 4;

        /// <summary>
        /// Начать привязку радиоустройства типа type по адресу address.
        /// </summary>
        public static byte[] GetStartData(uint serial, byte address, RieltaType type)
            => getWirelessData(WirelessStartBind, serial, address, (byte)type);

        public static byte[] GetStopData(uint serial) => getWirelessData(WirelessStopBind, serial);

        public static byte[] GetRemoveData(uint serial, byte address) => getWirelessData(WirelessRemove, serial, address);

        public static byte[] GetEraseData(uint serial) => getWirelessData(WirelessErase, serial);

        private static byte[] getWirelessData(byte operation, uint serial, params byte[] parameters)
        {
            var result = new List<byte> { operation };
            result.AddRange(BitConverter.GetBytes(serial));
            result.AddRange(parameters);
            return result.ToArray();
        }

        #endregion
    }
}
