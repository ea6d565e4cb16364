/*
 * Reads device configuration files over the connection's transport, turns them into configuration
 * objects and reports progress through ShowProgress. A single file goes through read, which calls
 * readConfiguration, then readFile, then readData; readData pulls the file in requests of Length
 * 240 until an EOF return code, and readFile builds a typed file object from the bytes. A group of
 * files goes through readConfigs, which lists the file IDs in a range, reads each one with read
 * and keeps only the successful results. Full runs every reader in a fixed order with the shared
 * _fullRead flag set, so per-file messages are suppressed and the shared _percent counter drives
 * one overall progress value. RS485 and Calendar also fill their nested device and time zone lists
 * from their own file groups.
 */
using ReguestResponce;
using CalnoBex;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Configurations.Periphery;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Configurations.SMS;
using SolsaRio.Configurations.UDP;
using SolsaRio.Configurations.Users;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.ReguestResponce;
using SolsaRio.Utils;
using SolsaRio.Configurations.CalendarAndTimeZones;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RunModule;
using RunModule.Protocol;
using SolsaRio.Properties;

namespace SolsaRio.Requests
{
    /// <summary>
    /// Команды чтения конфигурации
    /// </summary>
    public class Read
    {
        #region Private Fields 

        /// <summary>
        /// Connection that supplies both the Transport used for raw file and user requests and the
        /// ShowProgress sink for every status message.
        /// </summary>
        private readonly DeviceConnection _connection;

        /// <summary>
        /// True only while Full runs; it makes read, readConfigs and Users report through the
        /// shared _percent counter and suppresses their per-file completion and error messages.
        /// </summary>
        private bool _fullRead = false;

        /// <summary>
        /// Running progress value during Full; read adds its delta to it, and readConfigs adds 5
        /// once per group.
        /// </summary>
        private int _percent = 0;
        /// <summary>
        /// Default progress step: read adds it to _percent in full mode, and outside full mode
        /// Users and readConfigs show it as their starting value.
        /// </summary>
        private const int _delta = 5;

        /// <summary>
        /// Cast to FileIDS only to get the description text for the RS485 progress messages.
        /// </summary>
        private const ushort _rs485ConfId = 6144;

        #endregion // Private Fields

        #region Constructors

        internal Read(DeviceConnection connection)
        {
            _connection = connection;
        }

        #endregion // Constructors


        #region Public Methods 

        #region Одиночные конфигурации

        /// <summary>
        /// Чтение общих настроек устройства
        /// </summary>
        public async Task<ICmdResponce<Configurations.CommonSettings.CommonSettings>> CommonSettings()
        {
            // Like the other single-file readers, this delegates to read, which returns an
            // unsuccessful response with a default Result when reading reports an error.
            return await read<Configurations.CommonSettings.CommonSettings, CommonSettingsFile>(FileIDS.CommonSettings);
        }

        /// <summary>
        /// Чтение настроек сетевого интерфейса
        /// </summary>
        public async Task<ICmdResponce<IPDeviceSettings>> EthernetSettings()
        {
            return await read<IPDeviceSettings, IPDeviceSettingsFile>(FileIDS.IP_CONF);
        }


        /// <summary>
        /// Чтение настроек UDP сервера
        /// </summary>
        public async Task<ICmdResponce<UDPServerSettings>> UDP()
        {
            return await read<UDPServerSettings, UDPServerSettingsFile>(FileIDS.UDP_CONF);
        }


        /// <summary>
        /// Чтение настроек RS232 интерфейса
        /// </summary>
        public async Task<ICmdResponce<RS232Settings>> RS232()
        {
            return await read<RS232Settings, RS232SettingsFile>(FileIDS.RS232CONF);
        }


        /// <summary>
        /// Чтение настроек RS485 интерфейса
        /// </summary>
        public async Task<ICmdResponce<RS485Settings>> RS485()
        {

            // These RS485 messages are shown at 0 and 100 whether or not _fullRead is set, around
            // the messages of the inner read and NetDevices calls.
            _connection.ShowProgress($"{Resources.Reading} {((FileIDS)_rs485ConfId).GetString()}", 0, MsgType.Info);
            var rs485Responce = await read<RS485Settings, RS485SettingsFile>(FileIDS.RS485_CONF);
            // A failed read, or one with a null Result, is returned as is, without the net device
            // list.
            if(!rs485Responce.IsSuccessful || rs485Responce.Result == null)
            {
                _connection.ShowProgress($"{Resources.ReadingError} {((FileIDS)_rs485ConfId).GetString()}", 100, MsgType.Error);
                return rs485Responce;
            }
                
            var rs485 = rs485Responce.Result;
            // Devices is cleared and refilled from the separate net device file group; the
            // returned response holds this same object, so it carries the full list.
            rs485.Devices.Clear();
            var devices = await NetDevices();
            rs485.Devices.AddRange(devices);
            _connection.ShowProgress($"{Resources.ReadCompleted} {((FileIDS)_rs485ConfId).GetString()}", 100, MsgType.Info);
            return rs485Responce;
        }


        /// <summary>
        /// Чтение настроек аналоговых входов
        /// </summary>
        public async Task<ICmdResponce<AISettings>> AISettings()
        {
            return await read<AISettings, AISettingsFile>(FileIDS.AI_CONF);
        }


        /// <summary>
        /// Чтение настроек проводных входов
        /// </summary>
        public async Task<ICmdResponce<WireSettings>> Wire1()
        {
            return await read<WireSettings, WireSettingsFile>(FileIDS.WIRE1);
        }

        /// <summary>
        /// Чтение настроек проводных выходов
        /// </summary>
        public async Task<ICmdResponce<WireSettings>> Wire2()
        {
            return await read<WireSettings, WireSettingsFile>(FileIDS.WIRE2);
        }


        /// <summary>
        /// Чтение конфигурации пользователей
        /// </summary>
        public async Task<IEnumerable<User>> Users()
        {
            // Users returns a plain list rather than a response, so it calls readFile directly and
            // takes the Users collection from the user database file.
            var description = getDescription(FileIDS.USERDB_FILE);
            // In full mode the current _percent is shown unchanged, so this step does not advance
            // the overall progress.
            _connection.ShowProgress($"{Resources.Reading} {description}", _fullRead ? _percent : _delta, MsgType.Info);

            var (userBase, error) = await readFile<User, UserDBFile>(FileIDS.USERDB_FILE);
            // A read error or a null file gives an empty list, so Full always has a list to copy.
            if (!string.IsNullOrEmpty(error) || userBase == null)
            {
                if (!_fullRead)
                    _connection.ShowProgress($"{description} : {Resources.ReadingError} : {error}", 100, MsgType.Error);
                return new List<User>();
            }
            if (!_fullRead)
                _connection.ShowProgress($"{description} : {Resources.ReadCompleted}", 100, MsgType.Info);
            return userBase.Users;
        }

        /// <summary>
        /// Чтение конфигурации календаря
        /// </summary>
        public async Task<ICmdResponce<Calendar>> Calendar()
        {

            var calendarResponce = await read<Calendar, CalendarFile>(FileIDS.CALENDAR_FILE);
            if (!calendarResponce.IsSuccessful || calendarResponce.Result == null)
                return calendarResponce;

            var calendar = calendarResponce.Result;

            // Time zones come from their own file group and replace whatever list the calendar
            // file produced; a failed calendar read returns early above with no extra message.
            calendar.TimeZones.Clear();
            var timezones = await TimeZones();
            calendar.TimeZones.AddRange(timezones);
            return calendarResponce;
        }


        /// <summary>
        /// Чтение команд SMS
        /// </summary>
        public async Task<ICmdResponce<SMSCommands>> SMSCommands()
        {
            return await read<SMSCommands, SMSCommandsFile>(FileIDS.SMS_FILE);
        }


        /// <summary>
        /// Чтение параметров перифрерии
        /// </summary>
        public async Task<ICmdResponce<PeripheryConf>> Periphery()
        {
            return await read<PeripheryConf, PeripheryConfFile>(FileIDS.PERIPHERY_CONF);
        }

        #endregion // Одиночные конфигурации

        #region Массивы конфигураций

        /// <summary>
        /// Чтение одной зоны
        /// </summary>
        public async Task<ICmdResponce<Area>> OneArea(FileIDS fileId)
        {
            return await read<Area, AreaFile>(fileId);
        }

        /// <summary>
        /// Чтение одного абонента ОРС
        /// </summary>
        public async Task<ICmdResponce<NetDevice>> OneNetDevice(FileIDS fileId)
        {
            return await read<NetDevice, NetDevFile>(fileId);
        }

        /// <summary>
        /// Чтение одного пользователя
        /// </summary>
        public async Task<ICmdResponce<User>> OneUser(ushort number)
        {
            // Byte 0 is 1, and bytes 1 and 2 hold the user number in the machine's byte order, so
            // number 5 becomes {1, 5, 0} on a little-endian machine.
            var request = new byte[] { 1, 0, 0 };
            BitConverter.GetBytes(number).CopyTo(request, 1);
            var name = $"Пользователь {number}";
            _connection.ShowProgress($"{name} - {Resources.Reading}", 0, MsgType.Info);
            
            var responce = await _connection.Transport.ReadUser(request);
            // A null reply is reported at 0 percent as Info and mapped to the ReadUserError text.
            if (responce == null)
            {
                _connection.ShowProgress($"{name} - {Resources.ReadingError}", 0, MsgType.Info);
                return new CmdResponce<User>(false, null, Resources.ReadUserError);
            }

            // Any return code other than OK ends the read, with that code's text as the error.
            if (responce.ReturnCode != ReturnCodes.ОК)
            {
                _connection.ShowProgress($"{name} - {Resources.ReadingError} : {responce.ReturnCode.GetString()}", 100, MsgType.Error);
                return new CmdResponce<User>(false, null, responce.ReturnCode.GetString());
            }

            _connection.ShowProgress($"{name} - {Resources.ReadCompleted}", 100, MsgType.Info);
            // The first byte of the reply data is skipped, and the rest is handed to the User
            // constructor.
            var user = new User(responce.Data.Skip(1).ToArray());
            return new CmdResponce<User>(true, user, responce.ReturnCode.GetString());
        }



        /// <summary>
        /// Чтение одного скрипта
        /// </summary>
        public async Task<ICmdResponce<Script>> OneScript(FileIDS fileId)
        {
            return await read<Script, ScriptFile>(fileId);
        }

        /// <summary>
        /// Чтение одного уровня доступа
        /// </summary>
        public async Task<ICmdResponce<AccessLevel>> OneAccessLevel(FileIDS fileId)
        {
            return await read<AccessLevel, AccessLevelFile>(fileId);
        }

        /// <summary>
        /// Чтение одного временного интервала
        /// </summary>
        public async Task<ICmdResponce<Configurations.CalendarAndTimeZones.TimeZone>> OneTimeZone(FileIDS fileId)
        {
            return await read<Configurations.CalendarAndTimeZones.TimeZone, TimeZoneFile>(fileId);
        }


        /// <summary>
        /// Чтение конфигурации зон
        /// </summary>
        public async Task<IEnumerable<Area>> Areas()
        {
            return await readConfigs<Area, AreaFile>(FileIDS.AREAS);
        }

        /// <summary>
        /// Чтение конфигурации уровня доступа
        /// </summary>
        public async Task<IEnumerable<AccessLevel>> AccessLevels()
        {
            return await readConfigs<AccessLevel, AccessLevelFile>(FileIDS.ACCESSLEVELS);
        }

        /// <summary>
        /// Чтение конфигурации временных зон
        /// </summary>
        public async Task<IEnumerable<Configurations.CalendarAndTimeZones.TimeZone>> TimeZones()
        {
            return await readConfigs<Configurations.CalendarAndTimeZones.TimeZone, TimeZoneFile>(FileIDS.TIMEZONES);
        }


        /// <summary>
        /// Чтение конфигурации скриптов
        /// </summary>
        public async Task<IEnumerable<Script>> Scripts()
        {
            return await readConfigs<Script, ScriptFile>(FileIDS.SCRIPTS);
        }


        /// <summary>
        /// Чтение конфигурации IP устройств
        /// </summary>
        public async Task<IEnumerable<IpPpk>> IPDevices()
        {
            return await readConfigs<IpPpk, IpPpkFile>(FileIDS.IP_DEVICES);
        }

        /// <summary>
        /// Чтение конфигурации устройств OPC
        /// </summary>
        public async Task<IEnumerable<NetDevice>> NetDevices()
        {
            return await readConfigs<NetDevice, NetDevFile>(FileIDS.NET_DEVICES);
        }

        #endregion // Массивы конфигураций

        #region Полное считывание конфигурации

        /// <summary>
        /// Полное считывание конфигурации
        /// </summary>
        public async Task<RubiconConfigInfo> Full()
        {

            // Resetting _percent and setting _fullRead first makes every inner reader report into
            // one shared counter instead of its own 0 to 100 range.
            _percent = 0;
            _fullRead = true;
            // The awaits in the initializer run one after another in written order. With a step of
            // 5 for each read call and each readConfigs group, and none for Users, the shown value
            // reaches 90 after the last group: CommonSettings gives 5, RS485 gives 15 after its
            // read and NetDevices, and Calendar adds 10 for itself and TimeZones. A single reader
            // that fails leaves its property at the default value, while a list reader gives only
            // the items it read successfully.
            var config = new RubiconConfigInfo(_connection.CFG)
            {
                CommonSettings = (await CommonSettings()).Result,
                RS485Settings = (await RS485()).Result,
                AISettings = (await AISettings()).Result,
                RS232Settings = (await RS232()).Result,
                SMSCommands = (await SMSCommands()).Result,
                WireSettings1 = (await Wire1()).Result,
                WireSettings2 = (await Wire2()).Result,
                AreasList = (await Areas()).ToList(),
                UsersList = (await Users()).ToList(),
                AccessLevels = (await AccessLevels()).ToList(),
                IPDeviceSettings = (await EthernetSettings()).Result,
                Scripts = (await Scripts()).ToList(),
                Calendar = (await Calendar()).Result,
                PeripheryConf = (await Periphery()).Result,
                UdpSettings = (await UDP()).Result,           
                IpDevices = (await IPDevices()).ToList(),
                NDevices = (await NetDevices()).ToList()
            };

            // Clearing the flag and the counter afterwards returns later reads to their own 0 to
            // 100 progress.
            _fullRead = false;
            _percent = 0;
            _connection.ShowProgress("Чтение конфигурации завершено", 100, MsgType.Info);

            return config;
        }

        #endregion // Полное считывание конфигурации

        #endregion //Public Methods 

        #region Private Methods 

        /// <summary>
        /// Считывания конфигураций из массива файлов
        /// </summary>
        private async Task<IEnumerable<T>> readConfigs<T, TFile>(FileIDS fileId) 
            where T: ConfigObjectBase
            where TFile: IConfigFile<T>
        {

            var name = getDescription(fileId);
            var result = new List<T>();
            // Outside full mode the group starts at _delta; in full mode it shows the shared
            // counter without advancing it.
            _connection.ShowProgress($"{Resources.Reading} {name}", _fullRead ? _percent : _delta, MsgType.Info);

            // GetIds maps the group ID to a range of file IDs, and ReadFiles lists the files in
            // that range.
            var (startId, endId) = Utils.Utils.GetIds(fileId);
            var files = await _connection.ReadFiles(startId, endId);

            var filesCnt = files.Count;
            // The count check keeps the division below from running with zero files; an empty
            // group still ends with the completion message.
            if (filesCnt != 0)
            {
                // Outside full mode each file advances the progress by an equal share: 4 files
                // give 25, 50, 75 and 100; with 3 files integer division gives 33, so the last
                // file shows 99 until the completion message shows 100. In full mode the share is
                // 0, and read is called with delta 0, so reading each file leaves _percent
                // unchanged.
                var delta = _fullRead ? 0 : 100 / filesCnt;
                var percent = 0;

                foreach (var fileInfo in files)
                {
                    var id = fileInfo.ID;
                    percent += delta;
                    var configResult = await read<T, TFile>((FileIDS)id, percent, 0);
                    // Failed files are dropped, so the list holds only the configurations that
                    // were read successfully.
                    if (configResult.IsSuccessful)
                        result.Add(configResult.Result);
                }
            }

            // In full mode the whole group advances _percent by 5 here, once, however many files
            // it had.
            _connection.ShowProgress($"{Resources.ReadCompleted} {name}", !_fullRead ? 100 : _percent += 5, MsgType.Info);
            return result;
        }

        /// <summary>
        /// Core single-file read: it shows a start message, reads and parses the file, and wraps
        /// either the object or the error text in a CmdResponce.
        /// </summary>
        private async Task<CmdResponce<T>> read<T, TFile>(FileIDS fileId, int percent = 0, int delta = _delta)
            where T: ConfigObjectBase
            where TFile: IConfigFile<T>
        {
            var name = getDescription(fileId);

            // Outside full mode the caller's percent is shown; in full mode _percent is first
            // advanced by delta, which is 5 by default and 0 when readConfigs calls.
            _connection.ShowProgress($"{Resources.Reading} {name}", !_fullRead? percent : _percent += delta, MsgType.Info);

            var (configObject, error) = await readConfiguration<T, TFile>(fileId);
            // Only a non-empty error string counts as failure; in full mode no message is shown
            // and the result is only marked unsuccessful.
            if (!string.IsNullOrEmpty(error))
            {
                if (!_fullRead)
                    _connection.ShowProgress($"{name} : {Resources.ReadingError} : {error}", 100, MsgType.Error);
                return new CmdResponce<T>(false, default(T), error);
            }
            
            if (!_fullRead)
                _connection.ShowProgress($"{name} : {Resources.ReadCompleted}", 100, MsgType.Info);
            return new CmdResponce<T>(true, configObject, null);
        }

        /// <summary>
        /// Unwraps the parsed file into its ConfigObject, paired with an empty error string on
        /// success, or a default object paired with the error text otherwise.
        /// </summary>
        protected async Task<Tuple<T, string>> readConfiguration<T, TFile>(FileIDS fileID)
            where T : ConfigObjectBase
            where TFile: IConfigFile<T>
        {
            var (configFile, error) = await readFile<T, TFile>(fileID);

            return !string.IsNullOrEmpty(error) ? Tuple.Create(default(T), error) : Tuple.Create(configFile.ConfigObject, string.Empty);
        }

        /// <summary>
        /// Reads the file's raw bytes and builds a TFile from them with Utils.CreateFile; a read
        /// error is passed on together with a default file.
        /// </summary>
        protected async Task<Tuple<TFile, string>> readFile<T, TFile>(FileIDS fileID)
            where T : ConfigObjectBase
            where TFile : IConfigFile<T>
        {
            var (bytes, error) = await readData(fileID);
            if (!string.IsNullOrEmpty(error))
                return Tuple.Create(default(TFile), error);

            Utils.Utils.CreateFile<TFile>(bytes, out var file);
            return Tuple.Create(file, string.Empty);
        }

        /// <summary>
        /// Reads a whole file in chunks and returns its bytes with an empty error, or null with an
        /// error text.
        /// </summary>
        private async Task<Tuple<byte[], string>> readData(FileIDS fileID)
        {
            // Starting from ERROR rather than EOF makes the loop send at least one request.
            var read_return = ReturnCodes.ERROR;
            var result = new List<byte>();
            // Each request asks for Length 240 at AddrRead, which starts at 0 and moves forward
            // after every reply.
            var request = new FileReadRequest()
            {
                ID = fileID,
                Length = 240,
                AddrRead = 0
            };

            // The loop ends only after an EOF reply, whose data is appended like any other chunk.
            while (read_return != ReturnCodes.EOF)
            {
                var responce = await _connection.Transport.ReadFile(request.Packet);
                if (responce == null)
                    return new Tuple<byte[], string>(null, "Ошибка при чтении данных");

                read_return = responce.ReturnCode;
                // OK and EOF both carry data; any other code stops the read, and its text becomes
                // the error.
                if (read_return == ReturnCodes.ОК || read_return == ReturnCodes.EOF)
                {
                    var fileReadResponce = new FileReadResponce(responce.Data.ToArray());
                    // The next address is the reply's AddrNextRead plus its Length, so the values
                    // 0 and 240 give 240.
                    request.AddrRead = fileReadResponce.AddrNextRead + fileReadResponce.Length;
                    result.AddRange(fileReadResponce.Data);
                }
                else
                    return new Tuple<byte[], string>(null, read_return.GetString());
            }

            return new Tuple<byte[], string>(result.ToArray(), string.Empty);
        }

        private string getDescription(FileIDS fileId)
        {
            // An ID with no named enum member, which readConfigs can produce when it casts listed
            // file IDs, is shown as its hex value with an .rcf suffix, so 300 becomes 12C.rcf.
            return (Enum.IsDefined(typeof(FileIDS), fileId) ? fileId.GetString() : $"{(UInt16)fileId:X}.rcf");
        }

        #endregion //Prived Methods
    }
}
