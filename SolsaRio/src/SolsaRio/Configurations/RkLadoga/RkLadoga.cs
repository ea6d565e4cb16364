/*
 * Holds the radio-channel controller's configuration in one byte array: a header followed by
 * MAX_DEVICES fixed-size slots, one per address 1..31. getOffset maps an address to its slot and
 * rejects addresses whose slot is out of range or does not fit in Data; getDevice wraps a valid
 * slot in a new RkDevice. Devices, AddDevice and DeleteDevice all reach the slots through these
 * two helpers. The async methods require the connection to be a DeviceConnection, hand the work to
 * it with HID.ComplexID, and pass the resulting return code through report to the completed
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;
using SolsaRio.Extensions;

namespace SolsaRio.Configurations.RkLadoga
{
    /// <summary>
    /// Контроллер радиоканала КР-Ладога. After the header come MAX_DEVICES entries of
    /// RkDevice.DATALENGTH bytes; the entry of address N is the (N-1)-th.
    /// </summary>
    public sealed class RkLadoga : NetDevice
    {
        #region Constants

        public const byte MAX_DEVICES = 31;
        /// <summary>
        /// Size of the slot table alone, 31 slots; the parameterless constructor passes it to the
        /// base.
        /// </summary>
        private const int DATALENGTH = MAX_DEVICES * RkDevice.DATALENGTH;

        #endregion

        #region Constructors

        public RkLadoga() : base(DATALENGTH)
        {
        }

        /// <summary>
        /// Wraps existing bytes; slots that would run past the end of this array read as absent,
        /// because getOffset returns -1 for them.
        /// </summary>
        public RkLadoga(byte[] data) : base(data)
        {
        }

        #endregion

        #region Properties

        public override NetDevType Type => NetDevType.RK;

        /// <summary>
        /// Радиоустройства, занимающие адреса; views over the current data.
        /// </summary>
        public IEnumerable<RkDevice> Devices
        {
            get
            {
                var devices = new List<RkDevice>();
                // Starts at 1 because address 0 has no slot; the byte counter stops after 31, so
                // it cannot wrap.
                for (byte address = 1; address <= MAX_DEVICES; address++)
                {
                    var device = getDevice(address);
                    // The null check skips slots beyond a short Data, and IsPresent skips empty
                    // ones; each call builds a fresh list.
                    if (device != null && device.IsPresent)
                        devices.Add(device);
                }
                return devices;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Добавить устройство. Returns null when the address is outside 1..MAX_DEVICES or taken.
        /// </summary>
        public RkDevice AddDevice(byte address, RieltaType type, TimingInterval interval, byte retry)
        {
            var device = getDevice(address);
            // Returns null rather than overwriting an occupied slot, and also for an address with
            // no slot in Data.
            if (device == null || device.IsPresent)
                return null;
            device.IsPresent = true;
            // A freshly added slot starts unbound, whatever the slot held before.
            device.Binded = false;
            device.Type = type;
            device.Interval = interval;
            device.Retry = retry;
            return device;
        }

        /// <summary>
        /// Удалить устройства по адресам; unknown addresses are skipped.
        /// </summary>
        public void DeleteDevice(params byte[] addresses)
        {
            foreach (var address in addresses)
            {
                // Addresses without a slot give -1 and are skipped; a repeated address is just
                // cleared again, and an empty array changes nothing.
                var offset = getOffset(address);
                if (offset >= 0)
                    Array.Clear(Data, offset, RkDevice.DATALENGTH);
            }
        }

        /// <summary>
        /// Связать устройство с КР-Ладога. The panel is polled until it finishes; completed gets
        /// the outcome and the error text.
        /// </summary>
        public async Task StartBindDeviceAsync(byte address, RieltaType type, IDeviceConnection connection, Action<int, string> progress, Action<bool, string> completed)
        {
            // The pattern test is also false for a null connection, so completed reports the same
            // error in that case.
            if (!(connection is DeviceConnection link))
            {
                completed(false, "Нет подключения к прибору");
                return;
            }
            // progress goes to the link unchanged; completed is called once, after the link's
            // result arrives.
            report(await link.DoRieltaStartBind(HID.ComplexID, address, type, progress), completed);
        }

        /// <summary>
        /// Прервать связывание.
        /// </summary>
        public async Task AsyncStopBindDevice(IDeviceConnection connection)
        {
            // Without a DeviceConnection this does nothing and reports nothing.
            if (connection is DeviceConnection link)
                await link.DoRieltaStopBind(HID.ComplexID);
        }

        /// <summary>
        /// Удалить устройство из памяти КР-Ладога.
        /// </summary>
        public async Task RemoveDeviceAsync(byte address, IDeviceConnection connection, Action<int, string> progress, Action<bool, string> completed)
        {
            if (!(connection is DeviceConnection link))
            {
                completed(false, "Нет подключения к прибору");
                return;
            }
            report(await link.DoRieltaRemove(HID.ComplexID, address, progress), completed);
        }

        /// <summary>
        /// Очистить всю конфигурацию КР-Ладога.
        /// </summary>
        public async Task AsyncErase(IDeviceConnection connection, Action<int, string> progress, Action<bool, string> completed)
        {
            if (!(connection is DeviceConnection link))
            {
                completed(false, "Нет подключения к прибору");
                return;
            }
            report(await link.DoRieltaErase(HID.ComplexID, progress), completed);
        }

        #endregion

        #region Private Methods

        private static void report(RunModule.Protocol.ReturnCodes code, Action<bool, string> completed)
        {
            // Only return code 0 counts as success, e.g. code 0 gives completed(true, null); any
            // other code gives false and the code's text from GetString.
            var success = (ushort)code == 0;
            completed(success, success ? null : code.GetString());
        }

        private int getOffset(byte address)
        {
            if (address < 1 || address > MAX_DEVICES)
                return -1;
            // Example: address 3 gives HeaderSize + 2 * RkDevice.DATALENGTH, the third slot after
            // the header.
            var offset = HeaderSize + (address - 1) * RkDevice.DATALENGTH;
            // The whole slot must fit in Data, not just its first byte.
            return offset + RkDevice.DATALENGTH <= Data.Length ? offset : -1;
        }

        private RkDevice getDevice(byte address)
        {
            var offset = getOffset(address);
            // Builds a new RkDevice on every call.
            return offset < 0 ? null : new RkDevice(address, Data, offset);
        }

        #endregion
    }
}
