/*
 * Represents the RROP as a network device of type PPK that carries its ArcherConfig and the PPK
 * serial. IDS lists item IDs, all with high byte RROP_ID, which TCO.GetFirstName labels as RROP,
 * global sections and local sections.
 */
using System;
using SolsaRio.Configurations.Devices.NetDevices;

namespace SolsaRio.Configurations.RS232
{
    public class ArcherRrop : NetDevice
    {
        public ArcherRrop(ArcherConfig config, ushort ppkSerial)
        {
            ArcherConfig = config;
            SerialNumber = ppkSerial;
        }

        public ArcherConfig ArcherConfig { get; private set; }

        public enum IDS
        {
            RROP = 0xE000,
            FIRST_GLOBALSECTION = 0xE040,
            LAST_GLOBALSECTION = 0xE04F,
            FIRST_LOCALSECTION = 0xE080,
            LAST_LOCALSECTION = 0xE08F
        }
        public const byte RROP_ID = 0xE0;


        public override Enums.NetDevType Type
        {
            get { return Enums.NetDevType.PPK; }
        }

        public override string ToString()
        {
            return "РРОП (RS-232)";
        }
    }
}
