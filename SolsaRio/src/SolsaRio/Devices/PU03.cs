/*
 * PUO3 panel variant: it adds nothing to PUOBase but its type, which its default constructor also
 * passes to the base.
 */
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;
using System;

namespace SolsaRio.Devices
{
    public sealed class PU03 : PUOBase
    {
        public override NetDevType Type => NetDevType.PUO3;

        public PU03() : base(NetDevType.PUO3)
        {
        }

        public PU03(byte[] data) : base(data)
        {
        }
    }
}
