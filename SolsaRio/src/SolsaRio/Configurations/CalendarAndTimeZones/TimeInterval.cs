using System;

namespace SolsaRio.Configurations.CalendarAndTimeZones
{
    /// <summary>
    /// Интервал времени временной зоны. Six bytes: a day mask (bit 0 Monday .. bit 6 Sunday,
    /// bit 7 calendar holidays), a reserved byte, then the start and end as u16 minutes since
    /// midnight.
    /// </summary>
    public sealed class TimeInterval
    {
        #region Constants

        public const int DATALENGTH = 6;

        private const int HOLIDAY_BIT = 7;

        #endregion

        #region Private Fields

        private readonly byte[] _data;

        #endregion

        #region Constructors

        /// <summary>
        /// A new interval covers every weekday from 00:00 to 23:59.
        /// </summary>
        public TimeInterval() : this(new byte[DATALENGTH])
        {
            _data[0] = 0x7F;
            End = new TimeSpan(23, 59, 0);
        }

        public TimeInterval(byte[] data)
        {
            _data = data;
        }

        #endregion

        #region Properties

        public bool Monday { get => getDay(0); set => setDay(0, value); }
        public bool Tuesday { get => getDay(1); set => setDay(1, value); }
        public bool Wednesday { get => getDay(2); set => setDay(2, value); }
        public bool Thursday { get => getDay(3); set => setDay(3, value); }
        public bool Friday { get => getDay(4); set => setDay(4, value); }
        public bool Saturday { get => getDay(5); set => setDay(5, value); }
        public bool Sunday { get => getDay(6); set => setDay(6, value); }

        /// <summary>
        /// Действует в праздничные (выходные по календарю) дни.
        /// </summary>
        public bool Holidays { get => getDay(HOLIDAY_BIT); set => setDay(HOLIDAY_BIT, value); }

        /// <summary>
        /// Начало интервала; stored in whole minutes.
        /// </summary>
        public TimeSpan Begin
        {
            get => TimeSpan.FromMinutes(BitConverter.ToUInt16(_data, 2));
            set => BitConverter.GetBytes((ushort)value.TotalMinutes).CopyTo(_data, 2);
        }

        /// <summary>
        /// Конец интервала; stored in whole minutes.
        /// </summary>
        public TimeSpan End
        {
            get => TimeSpan.FromMinutes(BitConverter.ToUInt16(_data, 4));
            set => BitConverter.GetBytes((ushort)value.TotalMinutes).CopyTo(_data, 4);
        }

        #endregion

        #region Methods

        public byte[] GetData() => _data;

        private bool getDay(int bit) => Utils.Utils.GetBit(_data[0], bit);

        private void setDay(int bit, bool value) => _data[0] = Utils.Utils.SetBit(_data[0], bit, value);

        #endregion
    }
}
