/*
 * Drives a device over a TransportWrapper. Connect sets up RS485 or Ethernet from the settings,
 * and each API call builds a byte request, awaits the PPKResponse and turns it into a CmdResponce
 * or an error string. Configuration objects are written as files in 240-byte chunks through write,
 * deleted through removeConfiguration and listed through ReadFiles. The bulk operations combine
 * these helpers and report percentages with ShowProgress. The bind, remove and erase methods first
 * send a stop command, then poll while the device answers COMMAND_IN_PROGRESS, sharing the
 * _bindProcess flag with DoRieltaStopBind. In most methods a null response means the exchange
 * failed and a zero return code means success.
 */
using NLog;
using RequestStructs;
using CalnoBex;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.Users;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRio.ReguestResponce;
using SolsaRio.Requests;
using SolsaRio.RequestStructs;
using SolsaRio.SNIDs;
using SolsaRio.TransportNamespace;
using SolsaRio.Utils;
using RunModule;
using RunModule.Protocol;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ReturnCodes = RunModule.Protocol.ReturnCodes;

namespace SolsaRio
{
    /// <summary>
    /// Implements IDeviceConnection on top of ConnectionBase, whose CFG settings and ShowProgress
    /// reporting it uses.
    /// </summary>
    internal class DeviceConnection : ConnectionBase, IDeviceConnection
    {
        #region Properties
        /// <summary>
        /// Created once in the constructor; applyConnectionProperties re-initialises this same
        /// instance on each Connect instead of replacing it.
        /// </summary>
        internal TransportWrapper Transport { get; }

        /// <summary>
        /// Built with this connection, so its requests go through the same transport.
        /// </summary>
        public Read Read { get; }

        public bool IsConnected => Transport != null && Transport.Connected;
        #endregion

        #region Private fields
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Per-file error text gathered by the IEnumerable WriteConfiguration overload, keyed by
        /// file ID so a later failure of the same file overwrites the earlier one; emptied at the
        /// end of each such call.
        /// </summary>
        private readonly Dictionary<ushort, string> _errors = new Dictionary<ushort, string>();
        /// <summary>
        /// Shared run flag: the bind, remove and erase loops set it while polling, and
        /// DoRieltaStopBind clears it; a cleared flag after a loop turns the result into OK under
        /// each method's conditions.
        /// </summary>
        private bool _bindProcess;
        #endregion

        #region Constructors
        public DeviceConnection(PPKSettings cfg) : base(cfg)
        {
            Transport = new TransportWrapper();
            Read = new Read(this);
        }
        #endregion

        #region API
        /// <summary>
        /// Only this method checks IsConnected; without a link it returns null instead of a
        /// CmdResponce. On a zero code the whole reply data is parsed into FirmwareVersion.
        /// </summary>
        public async Task<ICmdResponce<FirmwareVersion?>> GetVersion()
        {
            if (!IsConnected)
            { return null; }

            var response = await Transport.GetVersion();
            if (response == null)
            { return new CmdResponce<FirmwareVersion?>(false, null); }
            if ((ushort)response.ReturnCode != 0) { return new CmdResponce<FirmwareVersion?>(false, null, response.ReturnCode.GetString()); }

            var ver = new FirmwareVersion(response.Data.ToArray());
            return new CmdResponce<FirmwareVersion?>(true, ver);
        }

        /// <summary>
        /// Closes any open link first, so changed settings take effect on the next Connect. For a
        /// ConnectionKind other than RS485 or Ethernet it returns before Init, leaving the
        /// transport as it was last initialised.
        /// </summary>
        private void applyConnectionProperties()
        {
            if (IsConnected)
            {
                Disconnect();
            }

            object param;
            switch (CFG.ConnectionType)
            {
                case ConnectionKind.RS485:
                    // The serial port name is COM followed by the configured number, e.g.
                    // PortNumber 3 gives COM3.
                    param = new RsParams("COM" + CFG.PortNumber, CFG.BaudRate);
                    break;

                case ConnectionKind.Ethernet:
                    // IPAddress.Parse accepts only a literal address and throws FormatException
                    // for a host name; HostPort is cast to ushort, so only values up to 65535
                    // survive. The local endpoint is any address with port 0.
                    var ip = IPAddress.Parse(CFG.HostName);
                    var port = CFG.HostPort;
                    param = new EthernetParams(ip, (ushort)port, IPAddress.Any, 0);
                    break;

                default:
                    return;
            }
            Transport.Init(CFG, param);
        }

        public void Connect()
        {
            // Every Connect re-initialises from the current CFG before opening the link.
            applyConnectionProperties();
            Transport.Connect();
        }

        public void Disconnect()
        {
            Transport.Disconnect();
        }

        /// <summary>
        /// Sends the requests in frames of at most 15 entries and concatenates the statuses from
        /// every reply. Frame layout: byte 0 holds the entry count, then 12 bytes per entry, 6 from
        /// AreaSNID and 6 from TcoSNID, after which the userID bytes are written at offset 1. An
        /// empty list returns an empty result without sending anything.
        /// </summary>
        public async Task<List<RequestedStatus>> GetStatuses(List<RequestStruct> reqestsList, ushort userID)
        {
            List<RequestedStatus> arr = new List<RequestedStatus>();
            int size = reqestsList.Count >= 15 ? 15 : reqestsList.Count;
            int i = 0;
            byte[] data = new byte[1 + 12 * size];
            int cicle = 0;
            while (size != 0)
            {
                // i is the position inside the current frame and cicle the number of full frames
                // already sent, so the list index is i + 15 * cicle.
                RequestStruct req = reqestsList[i + (cicle * 15)];
                Array.Copy(req.AreaSNID.Data, req.AreaSNID.Index, data, 1 + (12 * i), 6);
                Array.Copy(req.TcoSNID.Data, req.TcoSNID.Index, data, 1 + (12 * i) + 6, 6);
                Trace.WriteLine($"{req.TcoSNID.ID}");
                if (i == size - 1)//только при последней итерации
                {
                    data[0] = (byte)size;
                    BitConverter.GetBytes(userID).CopyTo(data, 1);
                    RunModule.PPKResponse response = await Transport.GetStatuses(data);
                    // A missing or failed reply ends the whole loop; statuses from earlier frames
                    // are still returned.
                    if (response == null || (ushort)response.ReturnCode != 0) { break; }
                    else
                    {
                        // Reply layout: a count byte followed by count records of
                        // RequestedStatus.STATUSLENGTH bytes each.
                        byte count = response.Data[0];
                        for (int j = 0; j < count; j++)
                        {
                            byte[] stausBuf = new byte[RequestedStatus.STATUSLENGTH];
                            Array.Copy(response.Data.ToArray(), 1 + (stausBuf.Length * j), stausBuf, 0, stausBuf.Length);
                            arr.Add(new RequestedStatus(stausBuf));
                        }
                    }
                    // A frame shorter than 15 is the last one. Otherwise the next size is the
                    // remainder, capped at 15. With 20 requests the frames are 15 then 5. With 30
                    // they are 15 and 15, after which size becomes 0 and the while loop ends.
                    if (size != 15)
                    {
                        break;
                    }
                    cicle++;
                    size = reqestsList.Count - (cicle * size) >= 15 ? 15 : reqestsList.Count - (cicle * size);
                    i = 0;
                    data = new byte[1 + (12 * size)];
                    continue;
                }
                i++;
            }

            return arr;
        }

        public Task<ICmdResponce> ResetSystem(ushort userID) => null;

        public Task<ICmdResponce> SetTestMode(ushort userID, bool mode)
        {
            throw new NotImplementedException();
        }

        public async Task<ICmdResponce<DateTime?>> GetSystemTime()
        {
            // The reply carries the packed time as a UInt32 starting at byte 2 of its data, which
            // Clock.UnpackTime converts.
            var response = await Transport.GetSystemTime(new byte[] { 0x05, 0x01 });
            if (response == null || (ushort)response.ReturnCode != 0)
            { return new CmdResponce<DateTime?>(false, null); }
            DateTime dateTime = Clock.UnpackTime(BitConverter.ToUInt32(response.Data.ToArray(), 2));
            return new CmdResponce<DateTime?>(true, dateTime);
        }

        public async Task<ICmdResponce> SetSystemTime(DateTime dateTime)
        {
            // Same two-byte prefix layout as GetSystemTime, with the value from Clock.PackTime in
            // bytes 2 to 5.
            byte[] data = new byte[6];
            data[0] = 0x05;
            data[1] = 0x02;
            BitConverter.GetBytes(Clock.PackTime(dateTime)).CopyTo(data, 2);
            var ret = await Transport.SetSystemTime(data);
            // A missing response or a non-zero return code counts as failure here.
            if (ret == null) { return new CmdResponce(false, "Ошибка"); }
            return (ushort)ret.ReturnCode != 0 ? new CmdResponce(false, ret.ReturnCode.GetString()) : new CmdResponce(true, null);
        }

        /// <summary>
        /// The request is a 0x02 prefix followed by the bytes of user.GetData(). Every outcome is
        /// both shown through ShowProgress at 100 and returned; on success the message carries the
        /// return code's text.
        /// </summary>
        public async Task<ICmdResponce> WriteUser(User user)
        {
            var buf = user.GetData();
            var data = new byte[1 + buf.Length];
            data[0] = 0x02;
            Array.Copy(buf, 0, data, 1, buf.Length);
            var response = await Transport.WriteUser(data);
            if (response == null)
            {
                ShowProgress($"{user.Name} - {SolsaRio.Properties.Resources.WriteUserError}", 100, SolsaRio.Enums.MsgType.Error);
                return new CmdResponce(false, SolsaRio.Properties.Resources.WriteUserError);
            }
            else if ((ushort)response.ReturnCode != 0x0000)
            {
                ShowProgress($"{user.Name} - {SolsaRio.Properties.Resources.WriteUserError} - {response.ReturnCode.GetString()}", 100, SolsaRio.Enums.MsgType.Error);
                return new CmdResponce(false, response.ReturnCode.GetString());
            }
            ShowProgress($"{user.Name} -{SolsaRio.Properties.Resources.WriteCompleted}", 100, SolsaRio.Enums.MsgType.Info);
            return new CmdResponce(true, response.ReturnCode.GetString());
        }

        /// <summary>
        /// The request is a 0x03 prefix followed by the BitConverter bytes of user.Number, in a
        /// three-byte buffer.
        /// </summary>
        public async Task<ICmdResponce> DeleteUser(User user)
        {
            var data = new byte[1 + 2];
            data[0] = 0x03;
            BitConverter.GetBytes(user.Number).CopyTo(data, 1);
            RunModule.PPKResponse response = await Transport.DeleteUser(data);
            if (response == null)
            {
                ShowProgress($"{user.Name} - {SolsaRio.Properties.Resources.DeleteUserError}", 100, SolsaRio.Enums.MsgType.Error);
                return new CmdResponce(false, SolsaRio.Properties.Resources.DeleteUserError);
            }
            else if ((ushort)response.ReturnCode != 0x0000)
            {
                ShowProgress($"{user.Name} - {SolsaRio.Properties.Resources.DeleteUserError} - {response.ReturnCode.GetString()}", 100, SolsaRio.Enums.MsgType.Error);
                return new CmdResponce(false, response.ReturnCode.GetString());
            }
            ShowProgress($"{user.Name} -{SolsaRio.Properties.Resources.DeleteCompleted}", 100, SolsaRio.Enums.MsgType.Info);
            return new CmdResponce(true, response.ReturnCode.GetString());
        }

        /// <summary>
        /// Any non-null reply counts as success, even with a non-zero return code; the code's text
        /// is passed back in the message for the caller to inspect.
        /// </summary>
        public async Task<ICmdResponce> StartFindSerials(ushort userID, ushort wireID, uint sn)
        {
            var tco = new SNID(sn, wireID);
            var response = await Transport.StartSearchingAU(tco, userID);
            return response == null ? new CmdResponce(false, "Команда не выполнена") : new CmdResponce(true, response.ReturnCode.GetString());
        }

        /// <summary>
        /// Sends ChangeFindingMode with false for the SNID built from sn and wireID; as in
        /// StartFindSerials, only a null reply is a failure.
        /// </summary>
        public async Task<ICmdResponce> StopFindSerials(ushort userID, ushort wireID, uint sn)
        {
            var response = await Transport.ChangeFindingMode(false, new SNID(sn, wireID), userID, null);
            return response == null ? new CmdResponce(false, "Команда не выполнена") : new CmdResponce(true, response.ReturnCode.GetString());
        }

        /// <summary>
        /// Request layout: bytes 0 to 5 hold the object's SNID, byte 6 the low and byte 7 the high
        /// byte of the command code, and bytes 8 and 9 the userID in BitConverter order.
        /// </summary>
        public async Task<ICmdResponce> SendCommand(ConfigObjectBase obj, ushort userID, CMDCODE cmd)
        {
            var data = new byte[10];
            Array.Copy(obj.ObjSNID.Data, obj.ObjSNID.Index, data, 0, 6);
            data[7] = (byte)((ushort)cmd >> 8);
            data[6] = (byte)cmd;
            BitConverter.GetBytes(userID).CopyTo(data, 8);
            var response = await Transport.SendCommand(data);
            if (response == null) { return new CmdResponce(false, "Ошибка при отправке команды"); }
            return (ushort)response.ReturnCode != 0 ? new CmdResponce(false, response.ReturnCode.GetString()) : new CmdResponce(true, null);
        }

        /// <summary>
        /// Сброс конфигураций
        /// </summary>
        /// <param name="fileID">Тип конфигов</param>
        public async Task<ICmdResponce> RemoveConfiguration(FileIDS fileID)
        {
            // removeConfiguration reports success as an empty string, so an empty result here
            // means the delete went through.
            var name = SolsaRio.Utils.Utils.GetNameFromFileId(fileID);
            ShowProgress($"{name} {SolsaRio.Properties.Resources.Deleting}", 0, SolsaRio.Enums.MsgType.Info);
            var result = await removeConfiguration(fileID);
            if (string.IsNullOrEmpty(result))
            {
                ShowProgress($"{name} {SolsaRio.Properties.Resources.DeleteCompleted}", 100, SolsaRio.Enums.MsgType.Info);
                return new CmdResponce(true, SolsaRio.Properties.Resources.DeleteCompleted);
            }
            ShowProgress($"{name} {SolsaRio.Properties.Resources.DeletingError} - {result}", 100, SolsaRio.Enums.MsgType.Error);
            return new CmdResponce(false, result);
        }

        /// <summary>
        /// Метод загрузки конфигураций
        /// </summary>
        public async Task<ICmdResponce> WriteConfiguration<T>(FileIDS fileId, T config) where T : ConfigObjectBase
        {
            _logger.Debug($"Start to write {fileId.GetString()}");
            var name = SolsaRio.Utils.Utils.GetNameFromFileId(fileId);
            ShowProgress($"{name} {SolsaRio.Properties.Resources.Writing}", 0, SolsaRio.Enums.MsgType.Info);

            if (config == null) { return new CmdResponce(false, "Отсутствуют данные для сохранения"); }

            // The object is written as one file pack. The null check comes after the 0% message,
            // so a null config leaves that message as the last one shown.
            var result = await this.write(config.GetFilePack());
            if (string.IsNullOrEmpty(result))
            {
                ShowProgress($"{name} - {SolsaRio.Properties.Resources.WriteCompleted}", 100, SolsaRio.Enums.MsgType.Info);
            }
            else
            {
                ShowProgress($"{name} - {SolsaRio.Properties.Resources.WriteError}", 100, SolsaRio.Enums.MsgType.Error);
            }

            // The outcome of write is shown in the progress message and returned to the caller.
            return string.IsNullOrEmpty(result) ? new CmdResponce(true, null) : new CmdResponce(false, result);
        }

        /// <summary>
        /// Метод загрузки конфигураций
        /// </summary>
        public async Task<ICmdResponce> WriteConfiguration<T>(FileIDS fileId, IEnumerable<T> configs) where T : ConfigObjectBase
        {
            var name = SolsaRio.Utils.Utils.GetNameFromFileId(fileId);
            ShowProgress($"{name} - {SolsaRio.Properties.Resources.Writing}", 0, SolsaRio.Enums.MsgType.Info);

            // Materialised once so that Count and the later enumerations do not re-run the
            // caller's query.
            configs = configs.ToList();
            if (configs.Count().Equals(0)) { return new CmdResponce(false, "Отсутствуют данные для сохранения"); }
            // The user database is written as a single UserDBFile built from all User items; items
            // of any other type are dropped by OfType.
            if (fileId == FileIDS.USERDB_FILE)
            {
                var userResult = await write(new UserDBFile(configs.OfType<User>()));
                if (!string.IsNullOrEmpty(userResult))
                {
                    ShowProgress($"{name} - {SolsaRio.Properties.Resources.WriteError} - {userResult}", 100, SolsaRio.Enums.MsgType.Error);
                    return new CmdResponce(false, userResult);
                }
                else
                {
                    ShowProgress($"{SolsaRio.Utils.Utils.GetNameFromFileId(fileId)} - {SolsaRio.Properties.Resources.WriteCompleted}", 100, SolsaRio.Enums.MsgType.Info);
                }
                return new CmdResponce(true, null);
            }
            // Progress steps by integer division: 3 configs give delta 33, so the messages show
            // 33, 66 and 99 before the final 100. Errors are stored per file and do not stop the
            // remaining writes.
            int delta = 100 / configs.Count();
            int percent = 0;
            foreach (IFilepackable cfg in configs.GetFilePacks())
            {
                ShowProgress($"{cfg.Description} - {SolsaRio.Properties.Resources.Writing}", percent += delta, SolsaRio.Enums.MsgType.Info);
                var response = await write(cfg);
                if (!string.IsNullOrEmpty(response))
                {
                    _errors[(ushort)cfg.FileID] = response;
                }
            }

            if (_errors.Any())
            {
                ShowProgress($"{name} - {SolsaRio.Properties.Resources.WriteCompletedWithErrors}", 100, SolsaRio.Enums.MsgType.Warning);
            }
            else
            {
                ShowProgress($"{name} - {SolsaRio.Properties.Resources.WriteCompleted}", 100, SolsaRio.Enums.MsgType.Info);
            }

            // Only the first error the dictionary enumerates is returned; the dictionary is then
            // cleared so the next call starts empty.
            var error = _errors.Values.FirstOrDefault();
            _errors.Clear();

            return error == null ? new CmdResponce(true, null) : new CmdResponce(false, error);
        }

        /// <summary>
        /// The RS485 settings are rewritten even when the removal fails.
        /// </summary>
        public async Task<ICmdResponce> RemoveNetDevice(ushort cfgFileId, RS485Settings cfg)
        {
            var resultSU = await this.RemoveConfiguration((FileIDS)cfgFileId);
            var resultRs = await this.write(cfg.GetFilePack());
            // A failure to rewrite the RS485 settings is returned; otherwise the result of the
            // removal is returned.
            if (!string.IsNullOrEmpty(resultRs)) { return new CmdResponce(false, resultRs); }
            return resultSU;
        }

        public async Task<ICmdResponce> WriteNetDevice(NetDevice cfg, RS485Settings rs485Cfg)
        {
            // The RS485 settings are written after the device, whatever the device write returned,
            // and their failure takes precedence.
            var resultSU = await WriteConfiguration<NetDevice>((FileIDS)cfg.FileID, cfg);
            var resultRs = await this.write(rs485Cfg.GetFilePack());
            if (!string.IsNullOrEmpty(resultRs)) { return new CmdResponce(false, resultRs); }
            return resultSU;
        }

        /// <summary>
        /// Returns header-only file packs built from the device's file list for IDs in the given
        /// range; no file contents are read.
        /// </summary>
        public async Task<IEnumerable<IFilepackable>> ReadRubiconFiles(ushort from, ushort to)
        {
            var files = await ReadFiles(from, to);
            return files.Select(fileInfo => new SolsaRio.ConfigFiles.Filepackable()
            {
                FileID = (FileIDS)fileInfo.ID,
                FileVersion = fileInfo.Version,
                HdrCRC = fileInfo.CRC16,
                HdrDatasize = fileInfo.Size
            }
            ).ToList();
        }

        public async Task<ICmdResponce> RemoveAllConfigurations()
        {
            // Lists every file from ID 1 up to 0xFFFF and removes them one by one. A failed
            // removal does not stop the others, and the last error seen is returned.
            var files = (await ReadFiles(0x00001, 0xFFFF)).ToList();
            var count = files.Count;
            if (count == 0) { return new CmdResponce(false, "Файлы отсутствуют"); }
            int delta = 100 / count;
            int percent = 0;
            string error = null;
            foreach (var file in files)
            {
                // The running percent is passed on, so a file ID that names a group continues the
                // progress from here.
                var fileError = await removeConfiguration((FileIDS)file.ID, percent += delta);
                if (!string.IsNullOrEmpty(fileError)) { error = fileError; }
            }
            ShowProgress("Удаление завершено", 100, SolsaRio.Enums.MsgType.Info);
            return error == null ? new CmdResponce(true, null) : new CmdResponce(false, error);
        }

        public async Task<ICmdResponce> WriteConfiguration(RubiconConfigInfo rc)
        {
            // All configs from rc are turned into file packs first. Each one is written even after
            // a failure, and the last error is the one returned.
            var configs = rc.GetConfigsList().GetFilePacks().ToList();
            // An empty configuration list is rejected before the division.
            if (configs.Count == 0) { return new CmdResponce(false, "Отсутствуют данные для сохранения"); }
            int delta = 100 / configs.Count;
            int percent = 0;
            string error = null;
            foreach (IFilepackable file in configs)
            {
                ShowProgress($"{file.Description} - {SolsaRio.Properties.Resources.Writing}", percent += delta, SolsaRio.Enums.MsgType.Info);
                var fileError = await write(file);
                if (!string.IsNullOrEmpty(fileError)) { error = fileError; }
            }
            if (error != null)
            {
                ShowProgress(SolsaRio.Properties.Resources.WriteCompletedWithErrors, 100, SolsaRio.Enums.MsgType.Warning);
                return new CmdResponce(false, error);
            }
            ShowProgress("Запись конфигурации завершена", 100, SolsaRio.Enums.MsgType.Info);
            return new CmdResponce(true, null);
        }

        public async Task<ICmdResponce<SUVersion?>> GetSUVersion(ushort suId)
        {
            var id = BitConverter.GetBytes(suId);
            // The request is the two bytes of suId; a zero return code yields an SUVersion parsed
            // from the full reply data.
            var response = await Transport.GetNedDeviceVersion(id);
            if (response == null) { return new CmdResponce<SUVersion?>(false, null); }
            return (ushort)response.ReturnCode != 0
                ? new CmdResponce<SUVersion?>(false, null, response.ReturnCode.GetString())
                : new CmdResponce<SUVersion?>(true, new SUVersion(response.Data.ToArray()));
        }

        /// <summary>
        /// Binding starts with a stop command for the same serial. A non-null reply with a non-zero
        /// code is returned at once, while a null reply lets binding go ahead. The start request is
        /// then resent every 100 ms while the device answers COMMAND_IN_PROGRESS and _bindProcess
        /// stays set.
        /// </summary>
        internal async Task<ReturnCodes> DoRieltaStartBind(uint serial, byte address, RieltaType type, Action<int, string> actionProgress)
        {
            var startDada = Utils.Utils.GetStartData(serial, address, type);
            var stopData = Utils.Utils.GetStopData(serial);

            PPKResponse result = await Transport.RieltaStopBind(stopData);
            if ((result != null)
                && ((ushort)result.ReturnCode != 0)
                )
            {
                return result.ReturnCode;
            }

            ReturnCodes returnCode = ReturnCodes.COMMAND_IN_PROGRESS;
            int lastValue = 0;
            _bindProcess = true;
            while (returnCode == ReturnCodes.COMMAND_IN_PROGRESS && _bindProcess)
            {
                var response = await Transport.RieltaStartBind(startDada);
                // A null reply leaves returnCode unchanged, so the loop resends the start request
                // at once, without the pause.
                if (response != null)
                {
                    returnCode = response.ReturnCode;
                    switch (returnCode)
                    {
                        case ReturnCodes.COMMAND_IN_PROGRESS:
                            Thread.Sleep(100);
                            // The progress value climbs by 2 and wraps: 100 is still reported, the
                            // next step gives 102, and that is reset to 0.
                            lastValue += 2;
                            if (lastValue > 100)
                            {
                                lastValue = 0;
                            }
                            actionProgress(lastValue, $"Убедитесь, что устройство {type.GetString()} подготовлено для связывания с КР-Ладога.");
                            continue;

                        default:
                            break;
                    }
                    // Any code other than COMMAND_IN_PROGRESS ends polling with that code.
                    break;
                }
            }
            // During the loop only DoRieltaStopBind clears _bindProcess, so a stopped bind reports
            // OK instead of its last code.
            if (!_bindProcess)
            {
                returnCode = ReturnCodes.OK;
            }
            _bindProcess = false;
            return returnCode;
        }

        /// <summary>
        /// Sends the stop command and clears _bindProcess whether or not a reply arrives, so a
        /// concurrent polling loop ends after its current request. Without a reply the result is
        /// ERROR.
        /// </summary>
        internal async Task<ReturnCodes> DoRieltaStopBind(uint serial)
        {
            var data = Utils.Utils.GetStopData(serial);

            ReturnCodes r = ReturnCodes.ERROR;
            PPKResponse result = await Transport.RieltaStopBind(data);
            if (result != null)
            {
                r = result.ReturnCode;
            }

            _bindProcess = false;

            return r;
        }

        /// <summary>
        /// As in DoRieltaStartBind, a stop command goes first, but here a null stop reply yields
        /// ERROR and skips the removal. The remove request is resent every 100 ms while the device
        /// answers COMMAND_IN_PROGRESS. The loop condition does not read _bindProcess, so
        /// DoRieltaStopBind affects only the final result.
        /// </summary>
        internal async Task<ReturnCodes> DoRieltaRemove(uint serial, byte address, Action<int, string> actionProgress)
        {
            var tmpData = Utils.Utils.GetRemoveData(serial, address);
            var forStop = Utils.Utils.GetStopData(serial);

            ReturnCodes returnCode = ReturnCodes.ERROR;
            PPKResponse result = await Transport.RieltaStopBind(forStop);
            if (result != null)
            {
                returnCode = result.ReturnCode;
            }
            if ((ushort)returnCode == 0)
            {
                int lastValue = 0;
                returnCode = ReturnCodes.COMMAND_IN_PROGRESS;
                _bindProcess = true;
                while (returnCode == ReturnCodes.COMMAND_IN_PROGRESS)
                {
                    var response = await Transport.RieltaRemove(tmpData);
                    // A null reply ends polling with returnCode still at COMMAND_IN_PROGRESS.
                    if (response == null)
                    { break; }
                    returnCode = response.ReturnCode;
                    if (returnCode != ReturnCodes.COMMAND_IN_PROGRESS) { break; }
                    Thread.Sleep(100);
                    lastValue += 2;
                    if (lastValue > 100)
                    {
                        lastValue = 0;
                    }
                    actionProgress(lastValue, $"Идет удаление устройства с адреса: {address}.");
                }
            }
            // When the stop command fails, its failure is kept; only a cancelled remove is
            // turned into OK.
            if (!_bindProcess && result != null && (ushort)result.ReturnCode == 0)
            {
                returnCode = ReturnCodes.OK;
            }
            _bindProcess = false;
            return returnCode;
        }

        /// <summary>
        /// A null stop reply returns ERROR at once, and a non-zero stop code is returned as is. The
        /// erase request is repeated every 100 ms while the device answers COMMAND_IN_PROGRESS, and
        /// a null reply ends polling with ERROR.
        /// </summary>
        internal async Task<ReturnCodes> DoRieltaErase(uint serial, Action<int, string> actionProgress)
        {
            var tmpData = Utils.Utils.GetEraseData(serial);
            var forStop = Utils.Utils.GetStopData(serial);

            PPKResponse result = await Transport.RieltaStopBind(forStop);
            ReturnCodes returnCode = ReturnCodes.ERROR;
            if (result == null)
            { return returnCode; }
            returnCode = result.ReturnCode;
            if ((ushort)returnCode == 0)
            {
                int lastValue = 0;
                returnCode = ReturnCodes.COMMAND_IN_PROGRESS;
                _bindProcess = true;
                while (returnCode == ReturnCodes.COMMAND_IN_PROGRESS)
                {
                    var response = await Transport.RieltaErase(tmpData);
                    if (response == null)
                    {
                        returnCode = ReturnCodes.ERROR;
                        break;
                    }
                    returnCode = response.ReturnCode;
                    // The pause and the progress report also run once after the final reply,
                    // before the loop condition sees the new code.
                    Thread.Sleep(100);
                    lastValue += 2;
                    if (lastValue > 100)
                    {
                        lastValue = 0;
                    }
                    actionProgress(lastValue, $"Идет очищение всей конфигурации устройства.");
                }
            }
            // result is non-null here, since a null stop reply already returned earlier.
            if (!_bindProcess && (ushort)result.ReturnCode == 0)
            {
                returnCode = ReturnCodes.OK;
            }
            _bindProcess = false;
            return returnCode;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the bytes from Utils.GetFileData in chunks of 240. Each chunk is sent as a
        /// FileWriteRequest at the address the previous reply returned, starting from 0. Success is
        /// an empty string; otherwise it returns the text of the first failing code, or a message
        /// with the file name when no reply arrives. Example: 500 bytes go as 240, 240 and a final
        /// 20-byte chunk flagged EOF; exactly 480 bytes go as 240, 240 and then an empty chunk
        /// flagged EOF.
        /// </summary>
        private async Task<string> write(IFilepackable filepack)
        {
            if (filepack == null) { return "Отсутствуют данные для записи"; }
            byte[] data = Utils.Utils.GetFileData(filepack, out string name);
            int offset = 0;
            uint addrWrite = 0x00000000;
            bool isEof = false;
            while (!isEof)
            {
                byte[] buf;
                if (data.Length >= (offset + 240))
                {
                    buf = new byte[240];
                }
                else
                {
                    buf = new byte[data.Length - offset];
                    isEof = true;
                }
                Array.Copy(data, offset, buf, 0, buf.Length);
                var request = new FileWriteRequest()
                {
                    AddrWrite = addrWrite,
                    IsEOF = isEof,
                    ID = filepack.FileID,
                    Data = buf
                };
                var response = await Transport.CreateFile(request.CommonData);
                if (response == null)
                {
                    return $"Ошибка при записи файла 0x{name}";
                }
                var response_code = response.ReturnCode;
                if ((ushort)response_code == 0)
                {
                    var fileResponse = new FileWriteResponce(response.Data.ToArray());
                    // The next chunk's address comes from the device reply, not from offset.
                    addrWrite = fileResponse.AddrNextWrite;
                    offset += buf.Length;
                }
                else
                {
                    return response_code.GetString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Group file IDs are expanded: the ID range from Utils.GetIds is listed with ReadFiles,
        /// and each file found is removed by a recursive call; an empty range counts as success.
        /// Any other ID is removed directly, sent as its two bytes. Returns an empty string on
        /// success, or else the last error text.
        /// </summary>
        private async Task<string> removeConfiguration(FileIDS fileID, int percent = 0)
        {
            switch (fileID)
            {
                case FileIDS.AREAS:
                case FileIDS.ACCESSLEVELS:
                case FileIDS.TIMEZONES:
                case FileIDS.SCRIPTS:
                case FileIDS.IP_DEVICES:
                case FileIDS.NET_DEVICES:
                    var (from, to) = Utils.Utils.GetIds(fileID);

                    var configsNecessary = (await this.ReadFiles(from, to)).ToList();
                    if (configsNecessary.Count == 0) { return string.Empty; }
                    var delta = 100 / configsNecessary.Count;
                    string groupError = null;
                    foreach (RubiconFileInfo file in configsNecessary)
                    {
                        // percent rises by delta here and again after the removal, so each file
                        // advances it by two steps.
                        ShowProgress($"{file.ID} {SolsaRio.Properties.Resources.Deleting}", percent += delta, SolsaRio.Enums.MsgType.Info);
                        var fileError = await this.removeConfiguration((FileIDS)file.ID, percent);
                        if (!string.IsNullOrEmpty(fileError)) { groupError = fileError; }
                        percent += delta;
                    }
                    return groupError ?? string.Empty;

                default:
                    var ret = await Transport.RemoveFile(BitConverter.GetBytes((ushort)fileID));
                    if (ret == null) { return SolsaRio.Properties.Resources.DeletingError; }
                    return (ushort)ret.ReturnCode == 0 ? string.Empty : ret.ReturnCode.GetString();
            }
        }

        /// <summary>
        /// Pages through the device's file list. Each request starts at the ID after the last one
        /// collected, until the device answers ENDOFOBJECTLIST. Each reply holds a ushort count
        /// followed by count 8-byte RubiconFileInfo records. Reading stops at the first ID above to
        /// and returns what was gathered. A null reply or any other code clears the list, so a
        /// failure gives an empty result rather than a partial one.
        /// </summary>
        internal async Task<List<RubiconFileInfo>> ReadFiles(ushort from, ushort to)
        {
            List<RubiconFileInfo> ret = new List<RubiconFileInfo>();
            ushort from_temp = from;
            ReturnCodes returnCode = ReturnCodes.OK;
            while (returnCode != ReturnCodes.ENDOFOBJECTLIST)
            {
                var response = await Transport.ReadFileList(BitConverter.GetBytes(from_temp));
                if (response == null)
                {
                    ret.Clear();
                    break;
                }

                returnCode = response.ReturnCode;
                if ((ushort)returnCode == 0 || returnCode == ReturnCodes.ENDOFOBJECTLIST)
                {
                    byte[] data = response.Data.ToArray();
                    var count = BitConverter.ToUInt16(data, 0);
                    int offset = sizeof(ushort);
                    for (int i = 0; i < count; i++)
                    {
                        var infoBuf = new byte[8];
                        Array.Copy(data, offset, infoBuf, 0, infoBuf.Length);
                        RubiconFileInfo fileInfo = new RubiconFileInfo(infoBuf);
                        if (fileInfo.ID > to)
                        {
                            return ret;
                        }
                        ret.Add(fileInfo);
                        offset += infoBuf.Length;
                    }
                    if (ret.Count > 0)
                    {
                        from_temp = (ushort)(ret.Last().ID + 1);
                    }
                }
                else
                {
                    ret.Clear();
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes each config's file pack in turn and reports progress per file; failures are only
        /// shown, not returned. The sequence must not be empty, since delta divides by its count.
        /// </summary>
        private async Task writeConfigurationsFunc(IEnumerable<ConfigObjectBase> configs, int percent = 0)
        {
            configs = configs.ToList();
            int delta = 100 / configs.Count();
            foreach (ConfigObjectBase config in configs)
            {
                IFilepackable file = config.GetFilePack();
                var description = $"{file.Description} {SolsaRio.Properties.Resources.Writing}";
                ShowProgress(description, percent += delta, MsgType.Info);
                var result = await this.write(file);
                if (string.IsNullOrEmpty(result))
                {
                    ShowProgress($"{file.Description} {SolsaRio.Properties.Resources.WriteCompleted}", percent, MsgType.Info);
                }
                else
                {
                    ShowProgress($"{file.Description} {SolsaRio.Properties.Resources.WriteError} - {result}", percent, MsgType.Error);
                }
            }
        }
        #endregion
    }
}
