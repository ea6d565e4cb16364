using System;
using System.Collections.Generic;
using System.Net;
using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace SolsaRio.Configurations.Devices.IPDevices
{
    /// <summary>
    /// Удалённый ППК, связанный по Ethernet. Layout: device type byte, reserved byte, u16
    /// serial, remote IPv4 address (4 bytes), u16 remote port, 2 reserved bytes, then a table of
    /// NDID_COUNT four-byte NDIDs (local ND, remote area ID).
    /// </summary>
    public sealed class IpPpk : IpDeviceBase
    {
        #region Constants

        public const int NDID_COUNT = 16;
        private const int NDIDS_OFFSET = 12;
        public const int DATALENGTH = NDIDS_OFFSET + NDID_COUNT * NDID.DATALENGTH;
        public const ushort DEFAULT_REMOTE_PORT = 2001;

        #endregion

        #region Constructors

        public IpPpk(ushort serial) : base(new byte[DATALENGTH])
        {
            HwType = NetDevType.PPK;
            Serial = serial;
            RemoteIp = IPAddress.Any;
            RemotePort = DEFAULT_REMOTE_PORT;
        }

        public IpPpk(byte[] data) : base(data)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Тип удалённого устройства.
        /// </summary>
        public NetDevType HwType
        {
            get => (NetDevType)Data[0];
            set => Data[0] = (byte)value;
        }

        /// <summary>
        /// Серийный номер удалённого прибора.
        /// </summary>
        public ushort Serial
        {
            get => BitConverter.ToUInt16(Data, 2);
            set => BitConverter.GetBytes(value).CopyTo(Data, 2);
        }

        /// <summary>
        /// IP адрес удалённого прибора; only the first four address bytes are stored.
        /// </summary>
        public IPAddress RemoteIp
        {
            get
            {
                var address = new byte[4];
                Array.Copy(Data, 4, address, 0, address.Length);
                return new IPAddress(address);
            }
            set => Array.Copy(value.GetAddressBytes(), 0, Data, 4, 4);
        }

        public ushort RemotePort
        {
            get => BitConverter.ToUInt16(Data, 8);
            set => BitConverter.GetBytes(value).CopyTo(Data, 8);
        }

        /// <summary>
        /// Таблица соответствия областей; views over the current Data.
        /// </summary>
        public IEnumerable<NDID> Ndids
        {
            get
            {
                var ndids = new List<NDID>();
                for (var i = 0; i < NDID_COUNT && NDIDS_OFFSET + (i + 1) * NDID.DATALENGTH <= Data.Length; i++)
                    ndids.Add(new NDID(Data, NDIDS_OFFSET + i * NDID.DATALENGTH));
                return ndids;
            }
        }

        #endregion
    }
}
