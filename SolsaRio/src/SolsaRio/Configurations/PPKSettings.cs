using System.Xml.Serialization;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio.Configurations
{
    /// <summary>
    /// Параметры прибора в конфигураторе: имя, версия, папка конфигурации и параметры подключения.
    /// Хранятся в XML рядом с файлами конфигурации, на прибор не записываются.
    /// </summary>
    public class PPKSettings : ConfigObjectBase
    {
        #region Defaults

        /// <summary>
        /// IP-адрес прибора по умолчанию (как у настроек Ethernet по умолчанию).
        /// </summary>
        public const string DEFAULT_HOST_NAME = "192.168.0.199";

        public const int DEFAULT_PORT_NUMBER = 1;

        /// <summary>
        /// Скорость порта по умолчанию (как у линии RS-485 прибора по умолчанию).
        /// </summary>
        public const int DEFAULT_BAUD_RATE = 19200;

        #endregion

        #region Private fields

        private string _name;
        private IDeviceConnection _connection;
        private Statistic _statistic;

        #endregion

        #region Constructors

        public PPKSettings() : base(new byte[0])
        {
            PPKVersion = PPKType.Unknown;
            ConnectionType = ConnectionKind.Ethernet;
            PortNumber = DEFAULT_PORT_NUMBER;
            BaudRate = DEFAULT_BAUD_RATE;
            HostName = DEFAULT_HOST_NAME;
            HostPort = EthernetSettings.SERVER_DEFAULT_PORT;
            RootPin = new CommonSettings.CommonSettings().RootPin;
            IsCompareConfig = true;
            IsPacketWriteConfig = true;
        }

        public PPKSettings(PPKType version) : this()
        {
            PPKVersion = version;
        }

        /// <summary>
        /// Копия параметров; подключение у копии своё.
        /// </summary>
        public PPKSettings(PPKSettings source) : base(new byte[0])
        {
            _name = source._name;
            SerialNumber = source.SerialNumber;
            PPKVersion = source.PPKVersion;
            SDCardPath = source.SDCardPath;
            ConnectionType = source.ConnectionType;
            PortNumber = source.PortNumber;
            BaudRate = source.BaudRate;
            HostName = source.HostName;
            HostPort = source.HostPort;
            RootPin = source.RootPin;
            IsAreaEnableNumbers = source.IsAreaEnableNumbers;
            IsCompareConfig = source.IsCompareConfig;
            IsPacketWriteConfig = source.IsPacketWriteConfig;
            ShowStatistic = source.ShowStatistic;
            IsViewAreaStatus = source.IsViewAreaStatus;
        }

        #endregion

        #region Device

        /// <summary>
        /// Имя прибора; пока не задано, совпадает с DefaultName.
        /// </summary>
        public string Name
        {
            get => _name ?? DefaultName;
            set => _name = value;
        }

        /// <summary>
        /// Имя по умолчанию: тип прибора и серийный номер.
        /// </summary>
        public string DefaultName => $"{PPKVersion.GetString()} {SerialNumber}";

        public uint SerialNumber { get; set; }

        public PPKType PPKVersion { get; set; }

        /// <summary>
        /// PIN корневого пользователя для входа на прибор (SYNC).
        /// </summary>
        public uint RootPin { get; set; }

        /// <summary>
        /// Папка с файлами конфигурации прибора.
        /// </summary>
        public string SDCardPath { get; set; }

        /// <summary>
        /// Предельные значения конфигурации для версии прибора.
        /// </summary>
        [XmlIgnore]
        public Statistic Statistic => _statistic != null && _statistic.Version == PPKVersion ? _statistic : (_statistic = new Statistic(PPKVersion));

        #endregion

        #region Connection

        public ConnectionKind ConnectionType { get; set; }

        /// <summary>
        /// Номер COM-порта (COM1 - 1).
        /// </summary>
        public int PortNumber { get; set; }

        public int BaudRate { get; set; }

        /// <summary>
        /// IP-адрес прибора.
        /// </summary>
        public string HostName { get; set; }

        public int HostPort { get; set; }

        /// <summary>
        /// Подключение к прибору по этим параметрам; создаётся при первом обращении.
        /// </summary>
        [XmlIgnore]
        public IDeviceConnection Connection => _connection ?? (_connection = new DeviceConnection(this));

        #endregion

        #region Project options

        public bool IsAreaEnableNumbers { get; set; }

        /// <summary>
        /// Сравнивать конфигурацию прибора с локальной при подключении.
        /// </summary>
        public bool IsCompareConfig { get; set; }

        public bool IsPacketWriteConfig { get; set; }

        public bool ShowStatistic { get; set; }

        /// <summary>
        /// Показывать состояния областей при подключении.
        /// </summary>
        public bool IsViewAreaStatus { get; set; }

        #endregion
    }
}
