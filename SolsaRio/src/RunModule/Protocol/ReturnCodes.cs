/*
 * 16-bit result codes; success is 0, the rest run 1 to 16.
 */
namespace RunModule.Protocol
{
    public enum ReturnCodes : ushort
    {
        OK = 0,
        /// <summary>
        /// Aliases of OK; ОК on the next line is spelled in Cyrillic, so all three compare equal.
        /// </summary>
        RESULT_OK = OK,
        ОК = OK,
        COMMAND_IN_PROGRESS = 1,
        CONFIG_ERROR = 2,
        ENDOFOBJECTLIST = 3,
        EOF = 4,
        ERROR = 5,
        ERROROBJECTTYPE = 6,
        FILENOTFOUND = 7,
        FILEWRITEERROR = 8,
        NEED_LOGIN = 9,
        NEEDRESET = 10,
        NO_CONNECTION = 11,
        NO_RIGHTS = 12,
        NONEWPROTOCOLRECORDS = 13,
        TYPE_ERROR = 14,
        UNKNOWCOMMAND = 15,
        USERNOTFOUND = 16
    }
}
