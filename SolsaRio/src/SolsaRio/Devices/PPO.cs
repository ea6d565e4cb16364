/*
 * Models the PPO01 device as a header plus four data bytes with no typed accessors, so its bytes
 * are reached only through Data.
 */
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace SolsaRio.Devices
{
    public sealed class PPO : NetDevice
    {
        private const int DATALENGTH = 4;
        public override NetDevType Type => NetDevType.PPO01;
        public PPO() : base(DATALENGTH)
        {
        }
        public PPO(byte[] data) : base(data)
        {
        }
    }
}
