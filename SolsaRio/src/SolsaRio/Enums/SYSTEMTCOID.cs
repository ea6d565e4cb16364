namespace SolsaRio.Enums
{
    /// <summary>
    /// System object IDs. Group IDs keep the kind in the high byte (indicator, relay, output,
    /// PCN lines); address wires are 0xA000 and 0xB000 (wire n = (n + 9) &lt;&lt; 12).
    /// </summary>
    public enum SYSTEMTCOID : ushort
    {
        ID_BEEPER = 0x1001,
        ID_INPUT_TAMPER = 0x1002,
        ID_UPS = 0x1003,
        ID_SD_CARD = 0x1004,
        ID_GLOBAL_OUT1 = 0x1005,
        ID_GLOBAL_OUT2 = 0x1006,
        ID_PCN1 = 0x1007,
        ID_PCN2 = 0x1008,
        ID_READER = 0x1101,
        ID_READER2 = 0x1102,
        ID_RS232 = 0x1700,
        ID_BISINDICATOR = 0x2000,
        ID_RELAY = 0x2100,
        ID_OUT = 0x2200,
        ID_PCN = 0x2300,
        ID_WIRE1 = 0xA000,
        ID_WIRE2 = 0xB000
    }
}
