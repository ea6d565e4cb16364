/*
 * Round-trip tests for the saved configuration files. Each test builds a configuration object in
 * memory and packs it through Utils.GetFileData into a byte image and a file name. It then parses
 * the image with the matching file class and checks two things: repacking gives identical bytes,
 * and the fields come back. Area, user database, common settings, RS485 and network-device files
 * are covered, plus TCO type recovery and the KD2 reader setting.
 */
using System.Linq;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.Users;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using Xunit;

namespace SolsaRio.Tests
{
    /// <summary>
    /// Each kind of configuration file the program saves is read back from its image and must
    /// give the same image again.
    /// </summary>
    public class ConfigFileTests
    {
        /// <summary>
        /// Packs a file into the bytes that are saved; name receives the file name the image is
        /// saved under.
        /// </summary>
        private static byte[] image(IFilepackable file, out string name) => Utils.Utils.GetFileData(file, out name);

        private static byte[] image(IFilepackable file) => image(file, out _);

        [Fact]
        public void AreaWithTcosAndLinks()
        {
            var area = new Area(0x4001) { Name = "Склад" };
            var input = new TCO(TCOType.SYS_INPUT) { ID = 0x2805 };
            input.DeviceID = new HID(NetDevType.SKSHS01, 12);
            area.AddTCO(input);
            area.AddTCO(new AreaLink(new Area(0x4002)));
            area.AddTCO(new ScriptLink(0x3005, 0, ""));

            // The area is packed through its own GetFilePack and read back through AreaFile, so
            // both directions of the format are exercised.
            var saved = image(area.GetFilePack(), out var name);
            var file = new AreaFile(saved);

            // For this area the name follows its ID: 0x4001 gives 4001.rcf.
            Assert.Equal("4001.rcf", name);
            // Byte-for-byte equality catches any field that is read but written back differently,
            // or dropped.
            Assert.Equal(saved, image(file));
            Assert.Equal("Склад", file.ConfigObject.Name);
            Assert.Equal(0x4001, file.ConfigObject.AreaID);
            var tcos = file.ConfigObject.TCOs.ToList();
            Assert.Equal(new[] { typeof(TCO), typeof(AreaLink), typeof(ScriptLink) }, tcos.Select(t => t.GetType()));
            // The order of AddTCO is kept; the AreaLink takes its ID from the linked area (0x4002)
            // and the ScriptLink from its first argument (0x3005).
            Assert.Equal(new ushort[] { 0x2805, 0x4002, 0x3005 }, tcos.Select(t => t.ID));
            // The input was created with no Usecase yet reads back as ALARM_INPUT, and its device
            // HID comes back as the SNID serial number.
            Assert.Equal(TCUsecase.ALARM_INPUT, tcos[0].Usecase);
            Assert.Equal(new HID(NetDevType.SKSHS01, 12).ComplexID, tcos[0].ObjSNID.SerialNumber);

            // Every role GetUsecaseByType offers maps back to an object type when the TCO is read.
            var falseFire = new TCO(TCOType.SYS_INPUT) { ID = 0x2701, Usecase = TCUsecase.FALSE_FIRE };
            var siren = new TCO(TCOType.SYS_OUTPUT) { ID = 0x2101, Usecase = TCUsecase.SOUND_AND_LIGHT_OUTPUT };
            Assert.Equal(TCOType.SYS_INPUT, new TCO(falseFire.GetData()).TCOType);
            Assert.Equal(TCOType.SYS_OUTPUT, new TCO(siren.GetData()).TCOType);
        }

        [Fact]
        public void UserDatabase()
        {
            var admin = new User(1) { Name = "Иванов", PinCode = 1234, PhoneNumber = 79001234567 };
            admin.AccessLevels.Add(2);
            var guard = new User(7) { TouchMemory = 0x0100000012345678, Wiegand = 0x0A1234 };
            // The record's flags count at most 7 access levels.
            var chief = new User(9) { Name = "Смирнов", PinCode = 2468 };
            // Eight levels are given; after reading, only the first seven remain, while the saved
            // image still round-trips.
            chief.AccessLevels.AddRange(new ushort[] { 1, 2, 3, 4, 5, 6, 7, 8 });

            var saved = image(new UserDBFile(new[] { admin, guard, chief }), out var name);
            var file = new UserDBFile(saved);

            Assert.Equal("1040.rcf", name);
            Assert.Equal(saved, image(file));
            // Users come back in the order given, each with its own number.
            Assert.Equal(new ushort[] { 1, 7, 9 }, file.Users.Select(u => u.Number));
            Assert.Equal("Иванов", file.Users[0].Name);
            Assert.Equal(1234u, file.Users[0].PinCode);
            Assert.Equal(79001234567ul, file.Users[0].PhoneNumber);
            Assert.Equal(new ushort[] { 2 }, file.Users[0].AccessLevels);
            Assert.Equal(0x0100000012345678ul, file.Users[1].TouchMemory);
            Assert.Equal(0x0A1234u, file.Users[1].Wiegand);
            Assert.Equal(new ushort[] { 1, 2, 3, 4, 5, 6, 7 }, file.Users[2].AccessLevels);
            Assert.Equal(2468u, file.Users[2].PinCode);
            Assert.Equal("Смирнов", file.Users[2].Name);
        }

        [Fact]
        public void CommonSettings()
        {
            var settings = new CommonSettings { BlockingTime = 30, CurrentLanguage = Language.LANGUAGE_RUSSIAN, BeeperIsOff = true };

            var saved = image(settings.GetFilePack(), out var name);
            var file = new CommonSettingsFile(saved);

            Assert.Equal("1010.rcf", name);
            Assert.Equal(saved, image(file));
            Assert.Equal(30, file.ConfigObject.BlockingTime);
            Assert.Equal(Language.LANGUAGE_RUSSIAN, file.ConfigObject.CurrentLanguage);
            Assert.True(file.ConfigObject.BeeperIsOff);
        }

        [Fact]
        public void RS485SettingsWithDevices()
        {
            var settings = new RS485Settings { Speed = 9600, TimeOut = 250 };
            settings.Devices.Add(new SKSHS01 { SerialNumber = 12 });
            settings.Devices.Add(new KA2 { SerialNumber = 34 });

            var saved = image(settings.GetFilePack(), out var name);
            var file = new RS485SettingsFile(saved);

            Assert.Equal("1800.rcf", name);
            Assert.Equal(saved, image(file));
            Assert.Equal(9600, file.ConfigObject.Speed);
            Assert.Equal(250, file.ConfigObject.TimeOut);
            // RS485 devices are compared by HID, built from device type and serial number, so the
            // file must restore both the order and each device's type.
            Assert.Equal(new[] { new HID(NetDevType.SKSHS01, 12), new HID(NetDevType.KA2, 34) }, file.ConfigObject.Devices.Select(d => d.HID));
        }

        [Fact]
        public void NetworkDevice()
        {
            var device = new SKSHS01 { SerialNumber = 12, FileID = 0x5003, WireType2 = 3 };

            // The device's FileID 0x5003 sets the file name 5003.rcf.
            var saved = image(device.GetFilePack(), out var name);
            var file = new NetDevFile(saved);

            Assert.Equal("5003.rcf", name);
            Assert.Equal(saved, image(file));
            // NetDevFile must create the concrete device class from the image, since the cast
            // below needs it to reach WireType2.
            Assert.IsType<SKSHS01>(file.ConfigObject);
            Assert.Equal(0x5003, file.ConfigObject.FileID);
            Assert.Equal(12, file.ConfigObject.SerialNumber);
            Assert.Equal(3, ((SKSHS01)file.ConfigObject).WireType2);
        }

        [Fact]
        public void KD2ReaderInterface()
        {
            var device = new KD2();
            device.AP1.ReaderInterface = ReaderInterface.TouchMemory_IButton;
            // The second assignment replaces the first; only the last interface set must be what
            // is saved.
            device.AP1.ReaderInterface = ReaderInterface.TouchMemory_IButton26;

            var ap = ((KD2)new NetDevFile(image(device.GetFilePack())).ConfigObject).AP1;

            // After reading, the stored ReaderSettings must match the interface (IBUTTON26 for
            // TouchMemory_IButton26) and the interface itself must read back unchanged.
            Assert.Equal(ReaderSettings.IBUTTON26, ap.ReaderSettings);
            Assert.Equal(ReaderInterface.TouchMemory_IButton26, ap.ReaderInterface);
        }
    }
}
