using System;
using System.Collections.Generic;
using System.Linq;
using RunModule.Protocol;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.RkLadoga;
using SolsaRio.Configurations.Users;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;
using SolsaRio.Extensions;
using SolsaRio.SNIDs;
using RequestStructs;
using Lib = SolsaRio.Utils.Utils;

namespace PPKStandIn
{
    /// <summary>
    /// The panel's side of the protocol: keeps what the configurator sends (files, users, clock,
    /// object states, an event log, a running search, radio bindings) and answers every command from it.
    /// </summary>
    public sealed class Panel
    {
        #region Nested types

        /// <summary>
        /// One link to the configurator (a TCP client or the serial line): login, log position, statuses not yet pushed.
        /// </summary>
        public sealed class Session
        {
            internal bool LoggedIn;
            internal int NextEvent = 1;
            internal readonly List<SNID> PendingStatuses = new List<SNID>();
        }

        /// <summary>
        /// A reply: state byte, return code and the data after it.
        /// </summary>
        public struct Reply
        {
            public StateWord State;
            public ReturnCodes Code;
            public byte[] Data;
        }

        #endregion

        #region Constants

        private const int FileListPage = 30;
        private const int SerialsPage = 40;
        private const int StatusesPage = 15;
        /// <summary>Polls answered COMMAND_IN_PROGRESS before a radio operation completes.</summary>
        private const int RadioPolls = 2;

        #endregion

        #region Private fields

        private readonly object _lock = new object();
        private readonly SortedDictionary<ushort, byte[]> _files = new SortedDictionary<ushort, byte[]>();
        private readonly Dictionary<ushort, List<byte>> _uploads = new Dictionary<ushort, List<byte>>();
        private readonly Dictionary<string, byte[]> _states = new Dictionary<string, byte[]>();
        private readonly List<byte[]> _log = new List<byte[]>();
        private readonly List<Session> _sessions = new List<Session>();
        private readonly Dictionary<byte, List<uint>> _wireDevices;
        private readonly Dictionary<uint, int> _radioPolls = new Dictionary<uint, int>();
        private readonly Version _firmware = typeof(Panel).Assembly.GetName().Version;
        private readonly DateTime _firmwareTime = System.IO.File.GetLastWriteTime(typeof(Panel).Assembly.Location);
        private TimeSpan _clockOffset = TimeSpan.Zero;
        private List<SNID> _found;

        #endregion

        #region Constructors

        /// <param name="type">Panel model reported by GET_VERSION.</param>
        /// <param name="serialNumber">Panel serial number.</param>
        /// <param name="wireDevices">Address devices present on wire 1 and 2 beyond those in the wire files it is sent (full serials, type in the top byte).</param>
        public Panel(PPKType type, ushort serialNumber, Dictionary<byte, List<uint>> wireDevices = null)
        {
            Type = type;
            SerialNumber = serialNumber;
            _wireDevices = wireDevices ?? new Dictionary<byte, List<uint>>();
        }

        #endregion

        #region Properties

        public PPKType Type { get; }
        public ushort SerialNumber { get; }
        public uint ComplexID => new HID(NetDevType.PPK, SerialNumber).ComplexID;
        private DateTime now => DateTime.Now + _clockOffset;

        #endregion

        #region Sessions

        public Session Open()
        {
            lock (_lock)
            {
                var session = new Session();
                _sessions.Add(session);
                return session;
            }
        }

        public void Close(Session session)
        {
            lock (_lock)
                _sessions.Remove(session);
        }

        #endregion

        #region Answer

        /// <summary>
        /// Answers one command of a session.
        /// </summary>
        public Reply Answer(Session s, Commands command, byte[] d)
        {
            lock (_lock)
            {
                ReturnCodes code;
                byte[] data;
                try
                {
                    if (!s.LoggedIn && command != Commands.SYNC && command != Commands.GET_VERSION)
                        (code, data) = (ReturnCodes.NEED_LOGIN, new byte[0]);
                    else
                        (code, data) = answer(s, command, d);
                }
                catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException)
                {
                    // A request too short for its command.
                    (code, data) = (ReturnCodes.ERROR, new byte[0]);
                }
                return new Reply { State = state(s), Code = code, Data = data };
            }
        }

        /// <summary>
        /// An unsolicited frame on the serial line: nothing new in the log.
        /// </summary>
        public Reply Idle(Session s)
        {
            lock (_lock)
                return new Reply { State = state(s), Code = ReturnCodes.NONEWPROTOCOLRECORDS, Data = BitConverter.GetBytes(s.NextEvent) };
        }

        private StateWord state(Session s)
        {
            StateWord st = 0;
            if (s.PendingStatuses.Count > 0)
                st |= StateWord.NEW_STATUSES;
            if (s.NextEvent <= _log.Count)
                st |= StateWord.PROTOCOL;
            if (_found != null)
                st |= StateWord.SERIAL_SEARCH_RUNNING;
            if (_sessions.Count > 1)
                st |= StateWord.MULTI_IP;
            return st;
        }

        private (ReturnCodes, byte[]) answer(Session s, Commands command, byte[] d)
        {
            var none = new byte[0];
            switch (command)
            {
                case Commands.SYNC:
                    var userIndex = BitConverter.ToUInt16(d, 4);
                    s.LoggedIn = d.SequenceEqual(RunModule.Utils.CalcHandshakeData(pinOf(userIndex), userIndex));
                    return (s.LoggedIn ? ReturnCodes.OK : ReturnCodes.NO_RIGHTS, none);

                case Commands.GET_VERSION:
                    var version = new List<byte>();
                    version.AddRange(BitConverter.GetBytes((uint)((byte)Type << 4 | (_firmware.Major & 0x0F))));
                    version.AddRange(BitConverter.GetBytes((uint)_firmware.Build));
                    version.AddRange(BitConverter.GetBytes(Clock.PackTime(_firmwareTime)));
                    version.AddRange(BitConverter.GetBytes(ComplexID));
                    return (ReturnCodes.OK, version.ToArray());

                case Commands.RTC_WORK:
                    if (d[1] == 2)
                        _clockOffset = Clock.UnpackTime(BitConverter.ToUInt32(d, 2)) - DateTime.Now;
                    return (ReturnCodes.OK, d.Take(2).Concat(BitConverter.GetBytes(Clock.PackTime(now))).ToArray());

                case Commands.GET_STATE:
                    return (ReturnCodes.OK, none);

                case Commands.GET_STATUS:
                    var statuses = new List<byte> { d[0] };
                    for (var i = 0; i < d[0]; i++)
                    {
                        statuses.AddRange(d.Skip(1 + 12 * i).Take(6));
                        statuses.AddRange(statusRecordTail(new SNID(d, 1 + 12 * i + 6)));
                    }
                    return (ReturnCodes.OK, statuses.ToArray());

                case Commands.NEW_STATUS:
                    if (s.PendingStatuses.Count == 0)
                        return (ReturnCodes.NONEWPROTOCOLRECORDS, none);
                    var batch = s.PendingStatuses.Take(StatusesPage).ToList();
                    s.PendingStatuses.RemoveRange(0, batch.Count);
                    var pushed = new List<byte> { (byte)(d[0] + 1), (byte)batch.Count };
                    foreach (var snid in batch)
                        pushed.AddRange(new byte[6].Concat(statusRecordTail(snid)));
                    return (ReturnCodes.OK, pushed.ToArray());

                case Commands.GET_EVENTS:
                    if (d.Length >= 4)
                        s.NextEvent = Math.Max(1, Math.Min(BitConverter.ToInt32(d, 0), _log.Count + 1));
                    if (d.Length < 4 || s.NextEvent > _log.Count)
                        return (ReturnCodes.NONEWPROTOCOLRECORDS, BitConverter.GetBytes(s.NextEvent));
                    var record = BitConverter.GetBytes(s.NextEvent + 1).Concat(_log[s.NextEvent - 1]).ToArray();
                    s.NextEvent++;
                    return (ReturnCodes.OK, record);

                case Commands.CONTROL:
                    return (control(new SNID(d.Take(6).ToArray()), (CMDCODE)BitConverter.ToUInt16(d, 6), BitConverter.ToUInt16(d, 8)), none);

                case Commands.AS_REQUEST:
                    if (_found == null)
                        return (ReturnCodes.ENDOFOBJECTLIST, new byte[] { 0 });
                    var from = BitConverter.ToUInt32(d, 0);
                    var page = _found.Where(f => from == uint.MaxValue || f.SerialNumber > from).Take(SerialsPage).ToList();
                    var last = page.Count == 0 || page.Last().Equals(_found.Last());
                    if (last)
                        _found = null;
                    return (last ? ReturnCodes.ENDOFOBJECTLIST : ReturnCodes.OK,
                        new[] { (byte)page.Count }.Concat(page.SelectMany(p => p.Data)).ToArray());

                case Commands.FILE_LIST:
                    var first = BitConverter.ToUInt16(d, 0);
                    var files = _files.Where(f => f.Key >= first).ToList();
                    var list = new List<byte>(BitConverter.GetBytes((ushort)Math.Min(files.Count, FileListPage)));
                    foreach (var f in files.Take(FileListPage))
                    {
                        list.AddRange(BitConverter.GetBytes(f.Key));
                        list.AddRange(f.Value.Skip(2).Take(2));  // version
                        list.AddRange(f.Value.Skip(8).Take(4));  // data size, CRC16
                    }
                    return (files.Count > FileListPage ? ReturnCodes.OK : ReturnCodes.ENDOFOBJECTLIST, list.ToArray());

                case Commands.READ_FILE:
                    var id = BitConverter.ToUInt16(d, 0);
                    if (!_files.TryGetValue(id, out var image))
                        return (ReturnCodes.FILENOTFOUND, none);
                    var address = (int)Math.Min(BitConverter.ToUInt32(d, 4), (uint)image.Length);
                    var chunk = image.Skip(address).Take(d[3]).ToArray();
                    var read = d.Take(3).Concat(new[] { (byte)chunk.Length }).Concat(BitConverter.GetBytes((uint)address)).Concat(chunk);
                    return (address + chunk.Length >= image.Length ? ReturnCodes.EOF : ReturnCodes.OK, read.ToArray());

                case Commands.CREATE_FILE:
                    return createFile(s, d);

                case Commands.REMOVE_FILE:
                    return (_files.Remove(BitConverter.ToUInt16(d, 0)) ? ReturnCodes.OK : ReturnCodes.FILENOTFOUND, none);

                case Commands.USER:
                    return user(d);

                case Commands.KD2_CMD_STORE_ASYNC:
                    var device = netDevice(f => f.FileID == BitConverter.ToUInt16(d, 0));
                    if (device == null)
                        return (ReturnCodes.FILENOTFOUND, none);
                    var su = new List<byte>(BitConverter.GetBytes((uint)device.HID.SerialNumber));
                    su.AddRange(BitConverter.GetBytes((ushort)_firmware.Minor));
                    su.AddRange(BitConverter.GetBytes((ushort)_firmware.Major));
                    su.AddRange(BitConverter.GetBytes((ushort)_firmware.Build));
                    return (ReturnCodes.OK, su.ToArray());

                case Commands.WIRELESS:
                    return (wireless(d), none);

                default:
                    return (ReturnCodes.UNKNOWCOMMAND, none);
            }
        }

        #endregion

        #region Files and users

        /// <summary>
        /// Chunks are gathered until the one marked EOF; the image is kept only if its header matches its data.
        /// </summary>
        private (ReturnCodes, byte[]) createFile(Session s, byte[] d)
        {
            var id = BitConverter.ToUInt16(d, 0);
            var address = BitConverter.ToUInt32(d, 4);
            if (address == 0 || !_uploads.ContainsKey(id))
                _uploads[id] = new List<byte>();
            var upload = _uploads[id];
            if (address != upload.Count)
                return (ReturnCodes.FILEWRITEERROR, new byte[0]);
            upload.AddRange(d.Skip(8).Take(d[3]));
            var reply = d.Take(2).Concat(new byte[2]).Concat(BitConverter.GetBytes((uint)upload.Count)).ToArray();
            if (d[2] != 0x5B)
                return (ReturnCodes.OK, reply);

            _uploads.Remove(id);
            var image = upload.ToArray();
            if (image.Length < Lib.FileHeaderSize || BitConverter.ToUInt16(image, 0) != id ||
                BitConverter.ToUInt16(image, 8) != image.Length - Lib.FileHeaderSize ||
                BitConverter.ToUInt16(image, 10) != RunModule.Utils.CalcCrc(image.Skip(Lib.FileHeaderSize)))
                return (ReturnCodes.FILEWRITEERROR, new byte[0]);
            _files[id] = image;
            return (ReturnCodes.OK, reply);
        }

        private List<User> users() =>
            _files.TryGetValue((ushort)FileIDS.USERDB_FILE, out var image) ? new UserDBFile(image).Users : new List<User>();

        private void saveUsers(List<User> list) =>
            _files[(ushort)FileIDS.USERDB_FILE] = Lib.GetFileData(new UserDBFile(list.OrderBy(u => u.Number)), out _);

        /// <summary>
        /// USER: 01 + number reads, 02 + record writes, 03 + number deletes.
        /// </summary>
        private (ReturnCodes, byte[]) user(byte[] d)
        {
            var list = users();
            if (d[0] == 2)
            {
                var written = new User(d.Skip(1).ToArray());
                list.RemoveAll(u => u.Number == written.Number);
                list.Add(written);
                saveUsers(list);
                return (ReturnCodes.OK, new byte[0]);
            }
            var found = list.FirstOrDefault(u => u.Number == BitConverter.ToUInt16(d, 1));
            if (found == null)
                return (ReturnCodes.USERNOTFOUND, new byte[0]);
            if (d[0] == 1)
                return (ReturnCodes.OK, new[] { d[0] }.Concat(found.GetData()).ToArray());
            list.Remove(found);
            saveUsers(list);
            return (ReturnCodes.OK, new byte[0]);
        }

        /// <summary>
        /// PIN of the root (user 0, from the common settings it holds) or of a user in its base.
        /// </summary>
        private uint pinOf(ushort user)
        {
            if (user != 0)
                return users().FirstOrDefault(u => u.Number == user)?.PinCode ?? 0;
            return _files.TryGetValue((ushort)FileIDS.CommonSettings, out var image)
                ? new CommonSettingsFile(image).ConfigObject.RootPin
                : new SolsaRio.Configurations.CommonSettings.CommonSettings().RootPin;
        }

        private NetDevice netDevice(Func<NetDevice, bool> match)
        {
            var (from, to) = Lib.GetIds(FileIDS.NET_DEVICES);
            return _files.Where(f => f.Key >= from && f.Key <= to)
                         .Select(f => new NetDevFile(f.Value).ConfigObject)
                         .FirstOrDefault(n => n != null && match(n));
        }

        #endregion

        #region Objects, log and search

        private static string key(SNID snid) => $"{snid.SerialNumber:x8}:{snid.ID:x4}";

        /// <summary>
        /// An object's SNID with serial 0 means the panel itself.
        /// </summary>
        private SNID own(SNID snid) => new SNID(snid.SerialNumber == 0 ? ComplexID : snid.SerialNumber, snid.ID);

        /// <summary>
        /// Object SNID, its 2-byte status and a 2-byte code: the 16-byte status record without the area SNID.
        /// </summary>
        private byte[] statusRecordTail(SNID snid)
        {
            var status = _states.TryGetValue(key(own(snid)), out var held) ? held : new byte[ExtendedStatus.STATUSLENGTH];
            return new SNID(snid.SerialNumber, snid.ID).Data.Concat(status).Concat(new byte[2]).ToArray();
        }

        /// <summary>
        /// Carries out a command on an object: changes its state, pushes the new status to every
        /// session and logs the command.
        /// </summary>
        private ReturnCodes control(SNID target, CMDCODE command, ushort userID)
        {
            if (command == CMDCODE.FIND_ON)
                _found = findSerials(target);
            else if (command == CMDCODE.FIND_OFF)
                _found = null;
            else
            {
                var k = key(own(target));
                var status = new ExtendedStatus(_states.TryGetValue(k, out var held) ? held : new byte[ExtendedStatus.STATUSLENGTH]);
                switch (command)
                {
                    case CMDCODE.CMDCODE_ARM:
                    case CMDCODE.EVCODE_INSTANT_ARM:
                        status.AlarmEnabled = true;
                        break;
                    case CMDCODE.CMDCODE_DISARM:
                        status.AlarmEnabled = false;
                        status.AlarmState = AlarmState.NORM;
                        break;
                    case CMDCODE.CMDCODE_TURN_ON:
                    case CMDCODE.CMDCODE_ON_SIRENS:
                        status.OnOff = true;
                        break;
                    case CMDCODE.CMDCODE_TURN_OFF:
                    case CMDCODE.CMDCODE_OFF_SIRENS:
                        status.OnOff = false;
                        break;
                    case CMDCODE.CMDCODE_DISABLE:
                        status.Bypass = BypassState.DISABLE;
                        break;
                    case CMDCODE.CMDCODE_ENABLE:
                        status.Bypass = BypassState.NOT;
                        break;
                    case CMDCODE.CMDCODE_RESET:
                        status.AlarmState = AlarmState.NORM;
                        status.TroubleState = TroubleState.NORM;
                        break;
                }
                _states[k] = status.Data;
                foreach (var session in _sessions)
                    session.PendingStatuses.Add(target);
            }

            var record = new List<byte>(BitConverter.GetBytes(Clock.PackTime(now)));
            record.AddRange(target.Data.Skip(target.Index).Take(SNID.Length));
            record.AddRange(new SNID(ComplexID, 0).Data);
            record.AddRange(BitConverter.GetBytes((ushort)command));
            record.AddRange(BitConverter.GetBytes(userID));
            record.AddRange(new byte[2]);
            _log.Add(record.ToArray());
            return ReturnCodes.OK;
        }

        /// <summary>
        /// Address devices on the wire named by the search SNID ((wire + 9) &lt;&lt; 12): those in the
        /// wire file it holds (of the panel, or of the KA2 whose HID the SNID carries) and those given
        /// on its command line, by serial.
        /// </summary>
        private List<SNID> findSerials(SNID target)
        {
            var wire = target.ID.AddrGetLineNumber();
            WireSettings settings = null;
            if (netDevice(n => n.HID.ComplexID == target.SerialNumber) is KA2 ka2)
                settings = wire == 1 ? ka2.WireSetting1 : ka2.WireSetting2;
            else if (_files.TryGetValue((ushort)(wire == 1 ? FileIDS.WIRE1 : FileIDS.WIRE2), out var image))
                settings = new WireSettingsFile(image).ConfigObject;

            var found = (settings?.AUDevices ?? new List<SNElement>())
                .Select(a => new SNID((uint)a.Type << 24 | a.SerialNumber, TCOExtensions.AddrGetAddressAnalogID(a.Address, wire, 0)))
                .ToList();
            if (_wireDevices.TryGetValue(wire, out var given))
                found.AddRange(given.Where(g => found.All(f => f.SerialNumber != g))
                                    .Select(g => new SNID(g, TCOExtensions.AddrGetAddressAnalogID(0, wire, 0))));
            return found.OrderBy(f => f.SerialNumber).ToList();
        }

        #endregion

        #region Radio (KR-Ladoga)

        /// <summary>
        /// WIRELESS: operation (as SolsaRio.Utils.Utils.Get*Data build it) on the radio controller
        /// whose HID is given. Bind, remove and erase run for a few polls, then change the
        /// controller's file it holds.
        /// </summary>
        private ReturnCodes wireless(byte[] d)
        {
            var serial = BitConverter.ToUInt32(d, 1);
            if (!(netDevice(n => n.HID.ComplexID == serial) is RkLadoga rk))
                return ReturnCodes.CONFIG_ERROR;
            var operation = d[0];
            if (operation == Lib.GetStopData(0)[0])
            {
                _radioPolls.Remove(serial);
                return ReturnCodes.OK;
            }
            if (!_radioPolls.TryGetValue(serial, out var left))
                left = RadioPolls;
            if (left > 0)
            {
                _radioPolls[serial] = left - 1;
                return ReturnCodes.COMMAND_IN_PROGRESS;
            }
            _radioPolls.Remove(serial);

            if (operation == Lib.GetStartData(0, 0, 0)[0])
            {
                var device = rk.Devices.FirstOrDefault(r => r.Address == d[5]) ?? rk.AddDevice(d[5], (RieltaType)d[6], 0, 0);
                if (device == null)
                    return ReturnCodes.ERROR;
                device.Type = (RieltaType)d[6];
                device.Binded = true;
            }
            else if (operation == Lib.GetRemoveData(0, 0)[0])
                rk.DeleteDevice(d[5]);
            else if (operation == Lib.GetEraseData(0)[0])
                rk.DeleteDevice(rk.Devices.Select(r => r.Address).ToArray());
            else
                return ReturnCodes.UNKNOWCOMMAND;
            _files[rk.FileID] = Lib.GetFileData(rk.GetFilePack(), out _);
            return ReturnCodes.OK;
        }

        #endregion
    }
}
