/*
 * One-byte command codes placed after the length byte of each request frame.
 */
namespace RunModule.Protocol
{
    /// <summary>
    /// Codes run from 0 in declaration order; reordering changes them.
    /// </summary>
    public enum Commands : byte
    {
        AS_REQUEST,
        CONTROL,
        CREATE_FILE,
        FILE_LIST,
        GET_EVENTS,
        GET_STATE,
        GET_STATUS,
        GET_SU_VERSION,
        GET_VERSION,
        GETSTATUS,
        KD2_CMD_STORE_ASYNC,
        NEW_STATUS,
        READ_FILE,
        REMOVE_FILE,
        RTC_WORK,
        SYNC,
        USER,
        WIRELESS
    }
}
