/*
 * Extension methods that turn a panel view model into the forms other code consumes: a flat device
 * list with the panel unit first, a RubiconConfigInfo snapshot of its sections' configurations,
 * and a copy of a whole panel or one section into another panel. GetDevices and GetConfigInfo only
 * read from the source panel, while CopyTo changes the target's children and then marks the
 * affected target sections as changed.
 */
using System.Collections.Generic;
using System.Linq;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Helpers.Extensions
{
    static class RVOExtensions
    {

        /// <summary>
        /// Builds a fresh panel unit from the source's IP config and ID, gives it the source's two
        /// address wires and periphery config, then appends the RS485 children after it, so index 0
        /// is always that unit.
        /// </summary>
        public static List<NetDeviceVM> GetDevices(this PPKVM ppkvm)
        {
            var list = new List<NetDeviceVM>();
            var ppkUnit = new NetPPKVM(ppkvm.IPCFG, ppkvm.ID);
            ppkUnit.InitWires(ppkvm.AddressWiresVm.Wire1, ppkvm.AddressWiresVm.Wire2);
            ((PPK)ppkUnit.CFG).PeripheryConf = ppkvm.PeripheryVm.CFG;
            list.Add(ppkUnit);
            list.AddRange(ppkvm.RS485.Children);
            return list;
        }
        public static RubiconConfigInfo GetConfigInfo(this PPKVM ppkvm)
        {
            var ppkConfig = ppkvm.CFG;
            // List-valued members are materialised with ToList, so the result keeps the section
            // membership at call time even if the view models add or remove items later.
            return new RubiconConfigInfo(ppkConfig)
            {
                AccessLevels = ppkvm.AccessLevelsVm.Configs.ToList(),
                AISettings = ppkvm.AddressWiresVm.CFG,
                AreasList = ppkvm.AreasVm.Configs.ToList(),
                Calendar = ppkvm.CalendarVm.CFG,
                CommonSettings = ppkvm.CommonSettingsVm.CFG,
                IPDeviceSettings = ppkvm.EthernetVm.CFG,
                RS485Settings = ppkvm.RS485.CFG,
                NDevices = ppkvm.RS485.Children.Select(su => su.CFG).ToList(),
                PeripheryConf = ppkvm.PeripheryVm.CFG,
                RS232Settings = ppkvm.Rs232Vm.CFG,
                Scripts = ppkvm.Scripts.Configs.ToList(),
                SMSCommands = ppkvm.SmsCommandsVm.CFG,
                UsersList = ppkvm.Users.Configs.ToList(),
                WireSettings1 = ppkvm.AddressWiresVm.Wire1.CFG,
                WireSettings2 = ppkvm.AddressWiresVm.Wire2.CFG,
                TimeZones = ppkvm.CalendarVm.Children.Select(c => c.CFG).ToList(),
                UdpSettings = ppkvm.UDP.CFG,
                IpDevices = ppkvm.EthernetVm.Children.Select(c => c.CFG).ToList()
            };
        }


        /// <summary>
        /// Copies targetObj (this panel or one of its sections) into targetPPK: a cloned panel
        /// yields an array of config objects, a section its config. The target's sections that
        /// take the copy are marked unsaved, so saving writes them to the target's files.
        /// </summary>
        public static void CopyTo<T>(this PPKVM self, PPKVM targetPPK, T targetObj)
        {
            // The cast throws InvalidCastException when targetObj does not implement ICloneable.
            var copy = ((System.ICloneable)targetObj).Clone();
            // A clone that is not an array is wrapped in a one-element array, so UpdateChildren
            // always receives an array.
            targetPPK.UpdateChildren(copy as object[] ?? new[] { copy });
            var sections = new Models.RubiconVisualObjectBase[]
            {
                targetPPK.CommonSettingsVm, targetPPK.RS485, targetPPK.PeripheryVm, targetPPK.AddressWiresVm,
                targetPPK.Rs232Vm, targetPPK.EthernetVm, targetPPK.CalendarVm, targetPPK.SmsCommandsVm
            };
            // For a whole panel all eight sections are marked; otherwise the comparison is on
            // exact runtime type, so only the section of targetObj's own type is marked and a
            // targetObj of a derived type matches none.
            foreach (var section in sections.Where(s => targetObj is PPKVM || s.GetType() == targetObj.GetType()))
                section.RaiseChangesCommand.Execute(null);
        }
    }
}
