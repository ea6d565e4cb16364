using System.Collections.Generic;
using SolsaRio.Enums;

namespace SolsaRio.Configurations.CalendarAndTimeZones
{
    /// <summary>
    /// Календарь прибора: one DAYTYPE byte per day of a leap year (index 0 = 1 January,
    /// 365 = 31 December). The time zones are kept in their own files.
    /// </summary>
    public sealed class Calendar : ConfigObjectBase
    {
        #region Constants

        public const int DATALENGTH = 366;

        #endregion

        #region Constructors

        /// <summary>
        /// A new calendar has every day as a working day.
        /// </summary>
        public Calendar() : base(new byte[DATALENGTH])
        {
            for (var i = 0; i < DATALENGTH; i++)
                Data[i] = (byte)DAYTYPE.AC_TZ_WORKDAY;
        }

        public Calendar(byte[] data) : base(data)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Временные зоны.
        /// </summary>
        public List<TimeZone> TimeZones { get; set; } = new List<TimeZone>();

        #endregion
    }
}
