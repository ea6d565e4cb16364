/*
 * Collects all configuration objects of one device and, through GetConfigsList, picks the ones
 * that apply to the model given by RubiconConfig.PPKVersion. A common set comes first, then
 * objects chosen by model, and null entries are dropped at the end, so unassigned properties never
 * reach the result. The list properties start empty and the single-object properties start null
 * until assigned.
 */
using System.Collections.Generic;
using System.Linq;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Configurations.Periphery;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Configurations.SMS;
using SolsaRio.Configurations.UDP;
using SolsaRio.Configurations.Users;
using SolsaRio.Enums;

namespace SolsaRio.Configurations
{
    /// <summary>
    /// Полная конфигурация одного прибора: настройки подключения и все объекты конфигурации.
    /// </summary>
    public class RubiconConfigInfo
    {
        #region Constructors

        public RubiconConfigInfo(PPKSettings settings)
        {
            // PPKVersion reads through this object, so a null settings makes PPKVersion, and with
            // it GetConfigsList, throw.
            RubiconConfig = settings;
        }

        #endregion

        #region Properties

        public PPKSettings RubiconConfig { get; set; }

        /// <summary>
        /// Derived on each read, so replacing RubiconConfig changes the model GetConfigsList uses.
        /// </summary>
        public PPKType PPKVersion => RubiconConfig.PPKVersion;

        public CommonSettings.CommonSettings CommonSettings { get; set; }

        public RS485Settings RS485Settings { get; set; }

        /// <summary>
        /// Сетевые устройства линии RS-485.
        /// </summary>
        public List<NetDevice> NDevices { get; set; } = new List<NetDevice>();

        public List<Area> AreasList { get; set; } = new List<Area>();

        public List<User> UsersList { get; set; } = new List<User>();

        public List<AccessLevel> AccessLevels { get; set; } = new List<AccessLevel>();

        public Calendar Calendar { get; set; }

        public List<TimeZone> TimeZones { get; set; } = new List<TimeZone>();

        public PeripheryConf PeripheryConf { get; set; }

        public RS232Settings RS232Settings { get; set; }

        public IPDeviceSettings IPDeviceSettings { get; set; }

        public List<IpPpk> IpDevices { get; set; } = new List<IpPpk>();

        public SMSCommands SMSCommands { get; set; }

        public UDPServerSettings UdpSettings { get; set; }

        public AISettings AISettings { get; set; }

        public WireSettings WireSettings1 { get; set; }

        public WireSettings WireSettings2 { get; set; }

        public List<Script> Scripts { get; set; } = new List<Script>();

        #endregion

        #region Methods

        /// <summary>
        /// Объекты, которые записываются в прибор этой версии: набор GetStuffedFilePacks и
        /// IP-устройства там, где есть настройки Ethernet. Незаданные объекты пропускаются.
        /// </summary>
        public IEnumerable<ConfigObjectBase> GetConfigsList()
        {
            // The common part, added for every model in this order: areas, common settings, access
            // levels, users, network devices, RS-485 settings, time zones, calendar.
            var list = new List<ConfigObjectBase>();
            list.AddRange(AreasList);
            list.Add(CommonSettings);
            list.AddRange(AccessLevels);
            list.AddRange(UsersList);
            list.AddRange(NDevices);
            list.Add(RS485Settings);
            list.AddRange(TimeZones);
            list.Add(Calendar);

            // Picks the extra objects by model; ZDV matches no case and gets only the common part.
            // Example: PPK_M adds the AI settings, both wire settings and the scripts.
            switch (PPKVersion)
            {
                case PPKType.Unknown:
                    list.AddRange(new ConfigObjectBase[] { AISettings, WireSettings1, WireSettings2 });
                    list.AddRange(Scripts);
                    // Unknown gets everything PPK_E gets except PeripheryConf.
                    list.AddRange(new ConfigObjectBase[] { SMSCommands, RS232Settings, IPDeviceSettings });
                    list.AddRange(IpDevices);
                    break;
                case PPKType.PPK:
                    list.AddRange(new ConfigObjectBase[] { AISettings, WireSettings1, WireSettings2 });
                    break;
                case PPKType.PPK_M:
                    list.AddRange(new ConfigObjectBase[] { AISettings, WireSettings1, WireSettings2 });
                    list.AddRange(Scripts);
                    break;
                case PPKType.PPK_E:
                    list.AddRange(new ConfigObjectBase[] { AISettings, WireSettings1, WireSettings2 });
                    list.AddRange(Scripts);
                    // PPK_E is the only model whose list includes PeripheryConf.
                    list.AddRange(new ConfigObjectBase[] { SMSCommands, PeripheryConf, RS232Settings, IPDeviceSettings });
                    list.AddRange(IpDevices);
                    break;
                case PPKType.PPK_E_9:
                // PPK_E_9 and PPK_T share one set: no AI or wire settings, but they are the only
                // models with UdpSettings.
                case PPKType.PPK_T:
                    list.AddRange(Scripts);
                    list.AddRange(new ConfigObjectBase[] { SMSCommands, RS232Settings, UdpSettings, IPDeviceSettings });
                    list.AddRange(IpDevices);
                    break;
            }

            // Also removes null items that came from inside the lists; a new list is returned on
            // each call.
            return list.Where(c => c != null).ToList();
        }

        #endregion
    }
}
