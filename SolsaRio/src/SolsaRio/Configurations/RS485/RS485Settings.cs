/*
 * Maps the RS-485 settings to an 8-byte header followed by one 4-byte hardware ID per network
 * device. The header holds speed at bytes 0-1, device count at 2-3, timeout at 4-5 and a reserved
 * word at 6-7. Parsing turns the stored IDs into Devices. SetDataByDevices goes the other way and
 * must be called after Devices changes, because the buffer is not updated otherwise.
 */
namespace SolsaRio.Configurations.RS485 {
    using System;
    using System.Collections.Generic;
    using Configurations.Devices.NetDevices;
    using Enums;

    /// <summary>Настройки интерфейса RS-485.</summary>
    public sealed class RS485Settings : ConfigObjectBase {
        internal const FileIDS FILEID = FileIDS.RS485_CONF;

        /// <summary>Длина информационной части для пустой конфигурации.</summary>
        public const int EMPTYDATALENGTH = 2*16;

        private ushort _deviceCount; //Хранит количество устройств

        private ushort _res;

        protected override ConfigType ConfigType => ConfigType.PPK;

        public List<NetDevice> Devices { get; set; }

        public ushort Speed { get => BitConverter.ToUInt16(Data, 0); set => BitConverter.GetBytes(value).CopyTo(Data,0); }

        public ushort TimeOut { get => BitConverter.ToUInt16(Data, 4); set => BitConverter.GetBytes(value).CopyTo(Data,4); }

        private ushort Res { get => BitConverter.ToUInt16(Data, 6); set {
            _res = value;
            BitConverter.GetBytes(value).CopyTo(Data,6);
        } 
        } 

        private ushort deviceCount { get => _deviceCount; 
            set 
                {
                    _deviceCount = value;
                    BitConverter.GetBytes(value).CopyTo(Data,2);
                }        
        }

        private int getDataLength() => 8 + deviceCount * 4;

        public RS485Settings(byte[] data) : base(data) {
            initDevices();
        }

        public RS485Settings() : base(new byte[EMPTYDATALENGTH]) {
            SetDefaultProperties();
        }

        private void initDevices() {
            // A null buffer leaves Devices null; SetDataByDevices later replaces a null list with
            // an empty one.
            if (Data == null)
                return;
            Devices = new List<NetDevice>();
            // The count is read straight from bytes 2-3, and the buffer must hold 8 + 4 × count
            // bytes or Array.Copy throws.
            ushort deviceCount = BitConverter.ToUInt16(Data, 2);
            for (ushort i = 0; i < deviceCount; i++) {
                var data = new byte[4];//4 байта HardwareID КСА
                Array.Copy(Data, 8 + i * data.Length, data, 0, data.Length);
                var device = new NetDevice(data);
                Devices.Add(device);
            }
        }

        private void SetDefaultProperties() {
            Devices = new List<NetDevice>();
            Speed = 19200;
            TimeOut = 100;
        }

        internal void SetDataByDevices() {
            if (Devices == null)
                Devices = new List<NetDevice>();
            // The count and the reserved word are written into the old buffer first, so the header
            // copied below already carries them. Bytes 6-7 receive the cached _res, which is 0
            // unless Res was assigned earlier.
            deviceCount = (ushort) Devices.Count;
            // With three devices the new buffer is 8 + 3 × 4 = 20 bytes. With none it shrinks to
            // the 8-byte header, even when it started as the 32-byte default.
            var data = new byte[getDataLength()];
            Res = _res;
            int count = 0;
            Array.Copy(Data, 0, data, 0, 8);
            foreach (NetDevice device in Devices) {
                Array.Copy(device.HID.GetData(), 0, data, 8 + count * 4, 4);
                count++;
            }
            Data = data;
        }
    }
}
