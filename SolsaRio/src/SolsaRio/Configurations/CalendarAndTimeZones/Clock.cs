using System;

namespace SolsaRio.Configurations.CalendarAndTimeZones
{
    /// <summary>
    /// Упакованное время прибора: число секунд от 01.01.2000 00:00:00 (время прибора, без пояса).
    /// </summary>
    public static class Clock
    {
        /// <summary>
        /// Начало отсчёта.
        /// </summary>
        private static readonly DateTime _epoch = new DateTime(2000, 1, 1);

        /// <summary>
        /// Упаковывает время. Times before the epoch pack as 0, times past the 32-bit range as uint.MaxValue.
        /// </summary>
        public static uint PackTime(DateTime dateTime)
        {
            var seconds = Math.Floor((dateTime - _epoch).TotalSeconds);
            if (seconds <= 0)
            {
                return 0;
            }
            return seconds >= uint.MaxValue ? uint.MaxValue : (uint)seconds;
        }

        /// <summary>
        /// Распаковывает время.
        /// </summary>
        public static DateTime UnpackTime(uint packedTime)
        {
            return _epoch.AddSeconds(packedTime);
        }
    }
}
