namespace SolsaRio.Enums
{
    public enum SYSTEMTCOID : ushort
    {
        ID_BEEPER,
        ID_BISINDICATOR,
        ID_GLOBAL_OUT1,
        ID_GLOBAL_OUT2,
        ID_INPUT_TAMPER,
        ID_OUT,
        ID_PCN,
        ID_PCN1,
        ID_PCN2,
        ID_READER,
        ID_READER2,
        ID_RELAY,
        ID_RS232,
        ID_SD_CARD,
        ID_UPS,
        ID_WIRE1,
        ID_WIRE2
    }
}
