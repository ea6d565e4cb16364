/*
 * Byte-backed modes 0 to 2, so default(WorkMode) is WORK_MODE_MAIN.
 */
namespace SolsaRio.Enums
{
    public enum WorkMode : byte
    {
        WORK_MODE_MAIN,
        WORK_MODE_OFF,
        WORK_MODE_REZERV
    }
}
