using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using PPKStandIn;
using RequestStructs;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Configurations.RkLadoga;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Configurations.Users;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;
using SolsaRio.Extensions;
using SolsaRio.SNIDs;
using Xunit;
using TimeZone = SolsaRio.Configurations.CalendarAndTimeZones.TimeZone;

namespace SolsaRio.Tests
{
    /// <summary>
    /// The library's device jobs, through PPKSettings.Connection as the program makes it, against
    /// the panel stand-in over TCP on a free port of 127.0.0.1.
    /// </summary>
    [Collection(PanelCollection.Name)]
    public class DeviceJobsTests : IDisposable
    {
        #region Fixture

        /// <summary>
        /// Static and bumped with Interlocked.Increment, so no two test instances in this process
        /// get the same serial: the first constructor call takes 101, the next 102, and so on.
        /// </summary>
        private static int _lastSerial = 100;
        /// <summary>
        /// The wait limit handed to every PanelEvents.Next call in this class.
        /// </summary>
        private const int Timeout = 10000;

        private readonly PanelStandIn _standIn;
        private readonly PPKSettings _settings;
        private readonly PanelEvents _events;

        public DeviceJobsTests()
        {
            // The same ushort serial is given to the panel, to the settings and to PanelEvents, so
            // all three describe one panel.
            var serial = (ushort)System.Threading.Interlocked.Increment(ref _lastSerial);
            _standIn = new PanelStandIn(new Panel(PPKType.PPK_M, serial));
            // HostPort takes the port that Start(0) returns; passing 0 lets the system choose a
            // free one, so test instances do not collide on a fixed port.
            _settings = new PPKSettings(PPKType.PPK_M)
            {
                SerialNumber = serial,
                HostName = "127.0.0.1",
                HostPort = _standIn.Start(0)
            };
            _events = new PanelEvents(serial);
        }

        public void Dispose()
        {
            _settings.Connection.Disconnect();
            _standIn.Stop();
            _events.Dispose();
        }

        /// <summary>
        /// Connect only starts the connection; the helper then awaits the first Connected event
        /// (any payload), so the jobs a test calls afterwards find the handshake done.
        /// </summary>
        private async Task<IDeviceConnection> connect()
        {
            _settings.Connection.Connect();
            await _events.Next(_events.Connected, _ => true, Timeout);
            return _settings.Connection;
        }

        /// <summary>
        /// The file bytes of one configuration object, as Utils.GetFileData builds them from its
        /// file pack; the out value is not needed here.
        /// </summary>
        private static byte[] image(ConfigObjectBase config) => Utils.Utils.GetFileData(config.GetFilePack(), out _);

        /// <summary>
        /// Maps file ID to file image. Every non-User object becomes its own file, while all User
        /// objects together form a single UserDBFile, which is added even when there are no users.
        /// The key is the ushort in the image's first two bytes. ToDictionary throws on a repeated
        /// file ID, so such a duplicate fails the test instead of being silently merged.
        /// </summary>
        private static Dictionary<ushort, byte[]> images(IEnumerable<ConfigObjectBase> configs) =>
            configs.Where(c => !(c is User)).Select(image)
                   .Concat(new[] { Utils.Utils.GetFileData(new ConfigFiles.UserDBFile(configs.OfType<User>()), out _) })
                   .ToDictionary(i => BitConverter.ToUInt16(i, 0));

        /// <summary>
        /// A PPK-M configuration with something in every file it writes.
        /// </summary>
        private RubiconConfigInfo configuration()
        {
            // Area 0x4001 holds one system input, 0x2801, tied to the SKSHS01 with serial 12,
            // which is also the line device written as file 0x5001.
            var area = new Area(0x4001) { Name = "Склад" };
            area.AddTCO(new TCO(TCOType.SYS_INPUT) { ID = 0x2801, DeviceID = new HID(NetDevType.SKSHS01, 12) });
            var rs485 = new RS485Settings { Speed = 9600, TimeOut = 250 };
            rs485.Devices.Add(new SKSHS01 { SerialNumber = 12, FileID = 0x5001 });
            var wire1 = new WireSettings(1) { AUDevices = { new SNElement(AUType.ATI) { Address = 1, SerialNumber = 0x123 } } };
            wire1.Save();
            var wire2 = new WireSettings(2);
            wire2.Save();
            var script = new Script(0x3001) { Name = "Свет" };
            script.SaveData();
            // User 1 gets access level 1, the AccessLevel defined below; user 7 has no access
            // level.
            var admin = new User(1) { Name = "Иванов", PinCode = 1234 };
            admin.AccessLevels.Add(1);
            // NDevices is a new list built with ToList, so devices added to it later, as in
            // LineDeviceDeletedLocallyLeavesThePanel, do not appear in rs485.Devices.
            return new RubiconConfigInfo(_settings)
            {
                CommonSettings = new CommonSettings { BlockingTime = 30 },
                RS485Settings = rs485,
                NDevices = rs485.Devices.ToList(),
                AreasList = { area, new Area(0x4002) { Name = "Офис" } },
                UsersList = { admin, new User(7) { Name = "Петров", PinCode = 5678 } },
                AccessLevels = { new AccessLevel(1) { Name = "Днём" } },
                TimeZones = { new TimeZone(1) { Name = "Рабочее время" } },
                Calendar = new Calendar(),
                AISettings = new AISettings(),
                WireSettings1 = wire1,
                WireSettings2 = wire2,
                Scripts = { script }
            };
        }

        #endregion

        #region Connection and clock

        [Fact]
        public async Task ConnectsWithHandshakeAndDisconnects()
        {
            _settings.Connection.Connect();
            // The Connected payload is a pair: a version text that must contain the serial after
            // "с/н", and a panel time text that must parse and lie within one minute of the local
            // clock.
            var (version, time) = await _events.Next(_events.Connected, _ => true, Timeout);

            Assert.True(_settings.Connection.IsConnected);
            Assert.Contains($"с/н {_settings.SerialNumber}", version);
            Assert.True(DateTime.TryParse(time, out var panelTime));
            Assert.InRange(panelTime, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            var firmware = await _settings.Connection.GetVersion();
            Assert.True(firmware.IsSuccessful);
            Assert.Equal(PPKType.PPK_M, firmware.Result.Value.BaseVersion);

            _settings.Connection.Disconnect();
            // A requested disconnect delivers a null payload; a failed connection delivers a
            // non-null one, as NothingListeningOnThePort checks.
            Assert.Null(await _events.Next(_events.Disconnected, _ => true, Timeout));
            Assert.False(_settings.Connection.IsConnected);
        }

        [Fact]
        public async Task ReadsAndSetsClock()
        {
            var connection = await connect();
            // A fixed time; the readback may be up to 5 seconds later, which leaves room for the
            // panel clock to run between set and read.
            var set = new DateTime(2024, 5, 6, 7, 8, 9);

            Assert.True((await connection.SetSystemTime(set)).IsSuccessful);
            var read = await connection.GetSystemTime();

            Assert.True(read.IsSuccessful);
            Assert.InRange(read.Result.Value, set, set.AddSeconds(5));
        }

        #endregion

        #region Configuration

        [Fact]
        public async Task WholeConfigurationIsWrittenAndReadBackEqual()
        {
            var connection = await connect();
            var written = configuration();

            Assert.True((await connection.WriteConfiguration(written)).IsSuccessful);
            var read = await connection.Read.Full();

            // Equality means the same file IDs with byte-for-byte equal images. The read side
            // needs read.Calendar.TimeZones added to GetConfigsList to give the same set of files
            // as the written configuration.
            Assert.Equal(images(written.GetConfigsList()), images(read.GetConfigsList().Concat(read.Calendar.TimeZones)));
            Assert.Equal(new[] { "Склад", "Офис" }, read.AreasList.Select(a => a.Name));
            Assert.Equal(new[] { "Иванов", "Петров" }, read.UsersList.Select(u => u.Name));
        }

        [Fact]
        public async Task FileListMatchesLocalFiles()
        {
            var connection = await connect();
            var written = configuration();
            await connection.WriteConfiguration(written);

            // IDs 1 to 0xFFFF cover every file. The local keys are sorted before the comparison
            // but the listing is not, so the panel must list files in ascending file ID order.
            var listed = (await connection.ReadRubiconFiles(1, 0xFFFF)).ToList();

            var local = images(written.GetConfigsList());
            Assert.Equal(local.Keys.OrderBy(k => k), listed.Select(f => (ushort)f.FileID));
            foreach (var file in listed)
            {
                // A listed size excludes the file header, so it is the image length minus
                // FileHeaderSize; the listed CRC must equal the ushort at byte offset 10 of the
                // image.
                Assert.Equal(local[(ushort)file.FileID].Length - Utils.Utils.FileHeaderSize, file.FileDataSize);
                Assert.Equal(BitConverter.ToUInt16(local[(ushort)file.FileID], 10), file.CRC);
            }
        }

        [Fact]
        public async Task RemovesOneFileAndAllFiles()
        {
            var connection = await connect();
            await connection.WriteConfiguration(configuration());

            // Removing 0x4002 (the second area) must leave only 0x4001 among IDs 0x4001 to 0x4FFF;
            // removing FileIDS.SCRIPTS must then empty 0x3001 to 0x37FF, where the one script,
            // 0x3001, lives.
            Assert.True((await connection.RemoveConfiguration((FileIDS)0x4002)).IsSuccessful);
            Assert.Equal(new ushort[] { 0x4001 }, (await connection.ReadRubiconFiles(0x4001, 0x4FFF)).Select(f => (ushort)f.FileID));
            Assert.True((await connection.RemoveConfiguration(FileIDS.SCRIPTS)).IsSuccessful);
            Assert.Empty(await connection.ReadRubiconFiles(0x3001, 0x37FF));

            Assert.True((await connection.RemoveAllConfigurations()).IsSuccessful);
            Assert.Empty(await connection.ReadRubiconFiles(1, 0xFFFF));
        }

        [Fact]
        public async Task LineDeviceDeletedLocallyLeavesThePanel()
        {
            // As RS485VM.writeNetDevices: the group NET_DEVICES is removed, then the devices left are written.
            var connection = await connect();
            var written = configuration();
            // Added only to NDevices, so two line devices, 0x5001 and 0x5002, reach the panel.
            written.NDevices.Add(new SKSHS01 { SerialNumber = 13, FileID = 0x5002 });
            await connection.WriteConfiguration(written);

            Assert.True((await connection.RemoveConfiguration(FileIDS.NET_DEVICES)).IsSuccessful);
            // Take(1) keeps 0x5001 and drops 0x5002, which plays the device deleted locally; after
            // the group is removed, only 0x5001 may be listed.
            Assert.True((await connection.WriteConfiguration(FileIDS.NET_DEVICES, written.NDevices.Take(1))).IsSuccessful);

            Assert.Equal(new ushort[] { 0x5001 }, (await connection.ReadRubiconFiles(0x5001, 0x5FFF)).Select(f => (ushort)f.FileID));
        }

        [Fact]
        public async Task ReadsOneAreaOneUserAndOneScript()
        {
            var connection = await connect();
            await connection.WriteConfiguration(configuration());

            var area = await connection.Read.OneArea((FileIDS)0x4001);
            // Users are read by user number (7), while areas and scripts are read by file ID.
            var user = await connection.Read.OneUser(7);
            var script = await connection.Read.OneScript((FileIDS)0x3001);

            Assert.True(area.IsSuccessful);
            Assert.Equal("Склад", area.Result.Name);
            Assert.Equal(new ushort[] { 0x2801 }, area.Result.TCOs.Select(t => t.ID));
            Assert.True(user.IsSuccessful);
            Assert.Equal("Петров", user.Result.Name);
            Assert.Equal(5678u, user.Result.PinCode);
            Assert.True(script.IsSuccessful);
            Assert.Equal("Свет", script.Result.Name);
        }

        [Fact]
        public async Task WritesAndDeletesUser()
        {
            var connection = await connect();
            var user = new User(12) { Name = "Сидоров", PinCode = 4321 };

            // Written to a panel without configuration, so the user list read back must hold this
            // user alone.
            Assert.True((await connection.WriteUser(user)).IsSuccessful);
            Assert.Equal("Сидоров", (await connection.Read.OneUser(12)).Result.Name);
            Assert.Equal(new[] { "Сидоров" }, (await connection.Read.Users()).Select(u => u.Name));

            Assert.True((await connection.DeleteUser(user)).IsSuccessful);
            // After DeleteUser, reading user 12 must fail rather than return an empty user.
            Assert.False((await connection.Read.OneUser(12)).IsSuccessful);
        }

        #endregion

        #region Statuses, commands and log

        [Fact]
        public async Task GetsStatusesOfMoreThan15Objects()
        {
            var connection = await connect();
            // The ComplexID of the panel's own HID forms the owner part of every requested
            // object's SNID.
            var panel = new HID(NetDevType.PPK, (ushort)_settings.SerialNumber).ComplexID;
            var area = new Area(0x4003);
            // Only area 0x4003 is armed (user 0), even though no such area file exists; among the
            // 20 IDs 0x4001 to 0x4014 it is the third, so it alone must show AlarmEnabled.
            await connection.SendCommand(area, 0, CMDCODE.CMDCODE_ARM);
            var requests = Enumerable.Range(0, 20)
                .Select(i => new RequestStruct { AreaSNID = new SNID(0, 0), TcoSNID = new SNID(panel, (ushort)(0x4001 + i)) })
                .ToList();

            // Twenty requests, more than the 15 in the test name; statuses must come back one per
            // request and in request order.
            var statuses = await connection.GetStatuses(requests, 0);

            Assert.Equal(requests.Select(r => r.TcoSNID), statuses.Select(s => s.ObjSNID));
            Assert.Equal(new ushort[] { 0x4003 }, statuses.Where(s => s.Status.AlarmEnabled).Select(s => s.ObjSNID.ID));
        }

        [Fact]
        public async Task CommandPushesStatusesAndRaisesLogEvent()
        {
            var connection = await connect();
            var area = new Area(0x4001);

            // User number 3 sent with the command must come back as the log event's UserNum.
            Assert.True((await connection.SendCommand(area, 3, CMDCODE.CMDCODE_ARM)).IsSuccessful);
            // The predicate skips pushed statuses of other objects, so the first status of 0x4001
            // is taken.
            var pushed = await _events.Next(_events.Statuses, s => s.ObjSNID.ID == 0x4001, Timeout);
            var logged = await _events.Next(_events.LogEvents, e => e.Command == CMDCODE.CMDCODE_ARM, Timeout);
            // DISABLE after ARM: the next status of 0x4001 must show it bypassed while still
            // armed.
            await connection.SendCommand(area, 3, CMDCODE.CMDCODE_DISABLE);
            var bypassed = await _events.Next(_events.Statuses, s => s.ObjSNID.ID == 0x4001, Timeout);

            Assert.True(pushed.Status.AlarmEnabled);
            Assert.Equal(0x4001, logged.SnidDest.ID);
            Assert.Equal(3, logged.UserNum);
            Assert.Equal(BypassState.DISABLE, bypassed.Status.Bypass);
            Assert.True(bypassed.Status.AlarmEnabled);
        }

        #endregion

        #region Devices

        [Fact]
        public async Task FindsAddressDeviceSerialsOnWire()
        {
            var connection = await connect();
            var wire = new WireSettings(1)
            {
                AUDevices = { new SNElement(AUType.ATI) { Address = 1, SerialNumber = 0x123 }, new SNElement(AUType.IRS) { Address = 2, SerialNumber = 0x456 } }
            };
            wire.Save();
            await connection.WriteConfiguration(FileIDS.WIRE1, wire);

            Assert.True((await connection.StartFindSerials(0, 0xA000, new HID(NetDevType.PPK, (ushort)_settings.SerialNumber).ComplexID)).IsSuccessful);
            // A search must report a true find state, then the found serials, then a false find
            // state.
            Assert.True(await _events.Next(_events.FindStates, s => s, Timeout));
            var found = await _events.Next(_events.Serials, _ => true, Timeout);
            Assert.False(await _events.Next(_events.FindStates, s => !s, Timeout));

            // Each found value packs type and serial: GetSerialNumber and GetSisType split it into
            // 0x123 with ATI and 0x456 with IRS, in wire order, and the address (1, 2) comes from
            // the SNID.
            Assert.Equal(new[] { 0x123u, 0x456u }, found.Select(s => Utils.Utils.GetSerialNumber(s.SerialNumber)));
            Assert.Equal(new[] { AUType.ATI, AUType.IRS }, found.Select(s => Utils.Utils.GetSisType(s.SerialNumber)).ToArray());
            Assert.Equal(new byte[] { 1, 2 }, found.Select(s => s.ID.GetAddressFromSNID()));
        }

        [Fact]
        public async Task ReadsLineDeviceVersion()
        {
            var connection = await connect();
            var device = new SKSHS01 { SerialNumber = 77, FileID = 0x5002 };
            // Written with RS-485 settings that hold only this device; 0x5003 is never written, so
            // its version query must fail.
            await connection.WriteNetDevice(device, new RS485Settings { Devices = { device } });

            var version = await connection.GetSUVersion(0x5002);

            Assert.True(version.IsSuccessful);
            Assert.Equal(77u, version.Result.Value.SN);
            Assert.False((await connection.GetSUVersion(0x5003)).IsSuccessful);
        }

        [Fact]
        public async Task BindsAndErasesRadioDevices()
        {
            var connection = await connect();
            var ladoga = new RkLadoga { SerialNumber = 5, FileID = 0x5004 };
            await connection.WriteConfiguration((FileIDS)0x5004, ladoga);
            // The jobs report through an (ok, error) callback; Take blocks until the next outcome
            // is added, so each job's result is awaited in turn.
            var outcome = new BlockingCollection<(bool, string)>();

            // Binds a BRV_RK radio device at address 3 while ignoring progress; success is (true,
            // null), and the device read back must be marked bound.
            await ladoga.StartBindDeviceAsync(3, RieltaType.BRV_RK, connection, (p, t) => { }, (ok, error) => outcome.Add((ok, error)));
            Assert.Equal((true, (string)null), outcome.Take());
            var bound = (RkLadoga)(await connection.Read.OneNetDevice((FileIDS)0x5004)).Result;
            Assert.Equal(new[] { (3, RieltaType.BRV_RK, true) }, bound.Devices.Select(d => ((int)d.Address, d.Type, d.Binded)));

            // Erase must remove every bound device from the controller's file.
            await ladoga.AsyncErase(connection, (p, t) => { }, (ok, error) => outcome.Add((ok, error)));
            Assert.Equal((true, (string)null), outcome.Take());
            Assert.Empty(((RkLadoga)(await connection.Read.OneNetDevice((FileIDS)0x5004)).Result).Devices);

            // A controller the panel lacks refuses the stop sent first, and that refusal is the outcome.
            var missing = new RkLadoga { SerialNumber = 6, FileID = 0x5005 };
            await missing.RemoveDeviceAsync(3, connection, (p, t) => { }, (ok, error) => outcome.Add((ok, error)));
            Assert.False(outcome.Take().Item1);
            // Erasing the same missing controller must report failure as well.
            await missing.AsyncErase(connection, (p, t) => { }, (ok, error) => outcome.Add((ok, error)));
            Assert.False(outcome.Take().Item1);
        }

        #endregion

        #region Errors

        [Fact]
        public async Task FileOrUserThePanelLacksIsAnError()
        {
            var connection = await connect();

            // Neither area 0x4005 nor user 99 was ever written, so both reads must fail with the
            // panel's texts for a missing file and a missing user.
            var area = await connection.Read.OneArea((FileIDS)0x4005);
            var user = await connection.Read.OneUser(99);

            Assert.False(area.IsSuccessful);
            Assert.Equal("Файл не найден", area.Msg);
            Assert.False(user.IsSuccessful);
            Assert.Equal("Пользователь не найден", user.Msg);
        }

        [Fact]
        public async Task NothingListeningOnThePort()
        {
            // A listener on port 0 takes a free port and is stopped at once, so Connect finds
            // nothing listening there.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _settings.HostPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            _settings.Connection.Connect();

            // A failed connect must raise Disconnected with a non-null payload and no Connected
            // event, and jobs must then return null.
            Assert.NotNull(await _events.Next(_events.Disconnected, _ => true, Timeout));
            Assert.False(_settings.Connection.IsConnected);
            Assert.Null(await _settings.Connection.GetVersion());
            Assert.Empty(_events.Connected);
        }

        #endregion
    }
}
