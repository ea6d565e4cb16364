using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio.Configurations.Devices.NetDevices
{
    /// <summary>
    /// Сетевое устройство (абонент RS-485). Layout: a 4-byte HID header, then the device's own
    /// settings. A plain NetDevice takes its type from the HID header.
    /// </summary>
    public class NetDevice : ConfigObjectBase
    {
        #region Constants

        /// <summary>
        /// Длина заголовка (HID) в начале данных.
        /// </summary>
        public const int HeaderSize = HID.DATALENGTH;

        #endregion

        #region Constructors

        public NetDevice() : this(0)
        {
        }

        /// <summary>
        /// A new device: the header plus dataLength zero bytes, with the header stamped with Type.
        /// </summary>
        public NetDevice(int dataLength) : base(new byte[HeaderSize + dataLength])
        {
            HID.DeviceType = Type;
        }

        public NetDevice(byte[] data) : base(data)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Аппаратный идентификатор; a view over the header of the current data.
        /// </summary>
        public HID HID => new HID(Data);

        /// <summary>
        /// Тип устройства.
        /// </summary>
        public virtual NetDevType Type
        {
            get => HID.DeviceType;
            protected set => HID.DeviceType = value;
        }

        /// <summary>
        /// Серийный номер устройства (хранится в HID).
        /// </summary>
        public ushort SerialNumber
        {
            get => HID.SerialNumber;
            set => HID.SerialNumber = value;
        }

        /// <summary>
        /// Идентификатор файла конфигурации устройства.
        /// </summary>
        public ushort FileID { get; set; }

        /// <summary>
        /// Идентификатор обработчика файла: ID_DEVICE_HANDLER plus the device type.
        /// </summary>
        public ushort HandlerID => (ushort)((ushort)FileIDS.ID_DEVICE_HANDLER | (byte)Type);

        public virtual string Name => $"{Type.GetString()} {SerialNumber}";

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
