using System;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio.AUSettings
{
    /// <summary>
    /// Конфигурация адресного устройства шлейфа (АШ v2). Record: u32 serial number with the
    /// device type in the top byte, then AUType.GetSize() bytes of type-specific settings. The
    /// per-type properties give the settings view when the device is of that type, else null.
    /// </summary>
    public sealed class AW2DeviceConfig
    {
        #region Constants

        public const int HEADERSIZE = 4;

        #endregion

        #region Private Fields

        private byte[] _data;

        #endregion

        #region Constructors

        public AW2DeviceConfig() : this(AUType.NONE, 0u)
        {
        }

        public AW2DeviceConfig(AUType type, uint serialNumber)
        {
            Type = type;
            _data = new byte[HEADERSIZE + type.GetSize()];
            SerialNumber = serialNumber;
        }

        public AW2DeviceConfig(AUType type, byte[] data)
        {
            Type = type;
            _data = data;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Тип адресного устройства.
        /// </summary>
        public AUType Type { get; private set; }

        /// <summary>
        /// Серийный номер (младшие 24 бита) и тип (старший байт).
        /// </summary>
        public uint SerialNumber
        {
            get => BitConverter.ToUInt32(_data, 0);
            set => BitConverter.GetBytes(value).CopyTo(_data, 0);
        }

        /// <summary>
        /// Настройки устройства его собственного типа (null, если у типа нет настроек).
        /// </summary>
        public object AUDeviceConfig => Type.GetSize() > 0 ? getSettings(Type) : null;

        public AUDeviceSettings A2DPI => getSettings(AUType.A2DPI);
        public AUDeviceSettings A2ISM2 => getSettings(AUType.A2ISM2);
        public AUDeviceSettings A2RPI => getSettings(AUType.A2RPI);
        public AUDeviceSettings AOPI => getSettings(AUType.AOPI);
        public AUDeviceSettings AR1 => getSettings(AUType.AR1);
        public AUDeviceSettings AR5 => getSettings(AUType.AR5);
        public AUDeviceSettings ARMINI => getSettings(AUType.ARMINI);
        public AUDeviceSettings ATI => getSettings(AUType.ATI);
        public AUDeviceSettings AVI => getSettings(AUType.AVI);
        public AUDeviceSettings IRS => getSettings(AUType.IRS);
        public AUDeviceSettings ISM1 => getSettings(AUType.ISM1);
        public AUDeviceSettings ISM2 => getSettings(AUType.ISM2);
        public AUDeviceSettings ISM220 => getSettings(AUType.ISM220);
        public AUDeviceSettings ISM4 => getSettings(AUType.ISM4);
        public AUDeviceSettings ISM5 => getSettings(AUType.ISM5);
        public AUDeviceSettings MKZ => getSettings(AUType.MKZ);
        public AUDeviceSettings MPT => getSettings(AUType.MPT);

        #endregion

        #region Methods

        public byte[] GetData() => _data;

        /// <summary>
        /// Takes the type and the settings bytes of an AUDeviceSettings; the serial number is
        /// kept. Other values change nothing.
        /// </summary>
        public void SetValue(object settings)
        {
            if (!(settings is AUDeviceSettings auSettings))
                return;
            var data = new byte[HEADERSIZE + auSettings.Size];
            Array.Copy(_data, 0, data, 0, HEADERSIZE);
            auSettings.GetData().CopyTo(data, HEADERSIZE);
            Type = auSettings.Type;
            _data = data;
        }

        private AUDeviceSettings getSettings(AUType type)
        {
            return Type == type ? new AUDeviceSettings(type, _data, HEADERSIZE) : null;
        }

        #endregion
    }
}
