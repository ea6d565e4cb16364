/*
 * Extension methods that turn an RvoPPK model tree into flat configuration data. GetDevices
 * returns a list of device units. It is headed by a newly built network node that carries the IP
 * and RS485 settings, both address wires and the periphery configuration, followed by the units
 * already under RS485. GetConfigInfo gathers each section's CFG or CFGs into one RubiconConfigInfo
 * tagged with the PPK version.
 */
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Configurations.Users;
using SolsaRio.Devices;
using System.Collections.Generic;
using System.Linq;

namespace RubiconConfigurator.UI.Helpers.Extentions
{
    static class RVOExtentions
    {
        public static List<RvoSU> GetDevices(this RvoPPK ppk)
        {
            var list = new List<RvoSU>();
            // A new RvoNetPPK is built on every call, so the wires added below belong to this node
            // only.
            var netPPK = new RvoNetPPK(ppk.IPCFG, ppk.RS485);
            netPPK.AddChild(new RvoWire(1, ppk.AddressWires.Wire1.CFG, netPPK));
            netPPK.AddChild(new RvoWire(2, ppk.AddressWires.Wire2.CFG, netPPK));
            (netPPK.CFG as PPK).PeripheryConf = ppk.Periphery.CFG;
            list.Add(netPPK);

            // OfType keeps only RvoSU children and skips the rest, so the network node always
            // stays at index 0.
            list.AddRange(ppk.RS485.Children.OfType<RvoSU>());

            return list;
        }

        public static RubiconConfigInfo GetConfigInfo(this RvoPPK ppk)
        {
            var pCFG = ppk.CFG;
            // NDevices flattens every RvoSU config under RS485 and casts each one to NetDevice, so
            // a config of another type throws InvalidCastException during ToList.
            return new RubiconConfigInfo(pCFG.PPKVersion)
            {
                RubiconConfig = pCFG,
                AccessLevels = ppk.AccessLevels.CFGs.ToList(),
                AISettings = ppk.AddressWires.CFG,
                AreasList = ppk.Areas.CFGs.ToList(),
                Calendar = ppk.Calendar.CFG,
                CommonSettings = ppk.CommonSettings.CFG,
                IPDeviceSettings = ppk.Ethernet.CFG,
                RS485Settings = ppk.RS485.CFG,
                NDevices = ppk.RS485.GetChildren<RvoSU>().SelectMany(su => su.GetConfigs()).Cast<NetDevice>().ToList(),
                PeripheryConf = ppk.Periphery.CFG,
                RS232Settings = ppk.RS232.CFG,
                Scripts = ppk.Scripts.CFGs.ToList(),
                SMSCommands = ppk.SMSCommands.CFG,
                TimeZones = ppk.Calendar.GetChildren<RvoTimeZone>().Select(tz=>tz.CFG).ToList(),
                UsersList_v2 = ppk.Users.CFGs.ToList(),
                WireSettings1 = ppk.AddressWires.Wire1.CFG,
                WireSettings2 = ppk.AddressWires.Wire2.CFG
            };
        }
    }
}
