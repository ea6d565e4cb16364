/*
 * PUO3R panel variant of PUOBase: it reports PUO3R as its type and passes the same value to the
 * base default constructor.
 */
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;
using System;

namespace SolsaRio.Devices
{
    public sealed class PUO03r : PUOBase
    {
        public override NetDevType Type => NetDevType.PUO3R;

        public PUO03r() : base(NetDevType.PUO3R)
        {
        }

        public PUO03r(byte[] data) : base(data)
        {
        }
    }
}
