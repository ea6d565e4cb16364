/*
 * Bundles two connections built from the same PPKSettings: a DeviceConnection exposed through
 * IDeviceConnection, and an SDConnection that works on files in a directory.
 */
using SolsaRio.Configurations;
using System.IO.Ports;

namespace SolsaRio
{
    public class RubiconConnection
    {
        public IDeviceConnection Device { get; set; }
        public SDConnection SD { get; set; }
        public RubiconConnection(PPKSettings cfg)
        {
            Device = new DeviceConnection(cfg);
            SD = new SDConnection(cfg);
        }
    }
}
