/*
 * Base for NetDeviceVM types whose configuration is a NetDevice of type T and which show a list of
 * named SKSHSWire items. Derived types call InitWires with their wire count and then copy wire
 * types between the list and their configuration. GetHelp picks a help target by the runtime type
 * of the instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Helpers;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Devices;

namespace RubiconConfigurator.UI.Models.Objects.SU
{
    internal abstract class RvoSKSHSBase<T> : NetDeviceVM where T : NetDevice
    {
        private List<SKSHSWire> _wires;

        public List<SKSHSWire> Wires
        {
            get => _wires;
            set => SetProperty(ref _wires, value);
        }

        protected RvoSKSHSBase(T cfg, Guid ppkid) : base(cfg, ppkid) { }

        protected void InitWires(int wireCount)
        {
            // Creates wireCount new items named "Шлейф 1" to "Шлейф N"; InitWires(4) gives four
            // items. Setting Wires replaces any earlier list and raises a change through
            // SetProperty.
            Wires = Enumerable.Range(1, wireCount)
                .Select(w=> new SKSHSWire
                {
                    WireName = $"Шлейф {w}"
                })
                .ToList();
        }

        public override void GetHelp()
        {
            // SKSHS01VM and SKSHS16VM get their own help targets. Any other derived type passes
            // string.Empty unless it overrides GetHelp, as SKSHS02VM and SKSHS04VM do.
            var path = this is SKSHS01VM ? Notifications.HelpSKSHS01
                : this is SKSHS16VM ? Notifications.HelpSKSHS16
                : string.Empty;
            Process.Start(path);
        }
    }
}
