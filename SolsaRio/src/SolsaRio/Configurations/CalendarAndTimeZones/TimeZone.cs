using System;
using System.Collections.Generic;

namespace SolsaRio.Configurations.CalendarAndTimeZones
{
    /// <summary>
    /// Временная зона. Layout: u16 interval count, name length byte, a reserved byte, then
    /// TimeInterval.DATALENGTH bytes per interval, then the name. The zone number comes from the
    /// file ID.
    /// </summary>
    public sealed class TimeZone : ConfigObjectBase
    {
        #region Constants

        public const int DATALENGTH = 4;

        /// <summary>
        /// Zone N is kept in file FIRST_FILEID + N (0x6201..0x6210).
        /// </summary>
        public const ushort FIRST_FILEID = 0x6200;

        #endregion

        #region Private Fields

        private string _name;

        #endregion

        #region Constructors

        public TimeZone() : base(new byte[DATALENGTH])
        {
        }

        public TimeZone(byte number) : this()
        {
            Number = number;
        }

        public TimeZone(byte[] data) : base(data)
        {
            setData();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Номер временной зоны.
        /// </summary>
        public byte Number { get; set; }

        /// <summary>
        /// Идентификатор файла зоны.
        /// </summary>
        public ushort FileID
        {
            get => (ushort)(FIRST_FILEID | Number);
            set => Number = (byte)value;
        }

        public string Name
        {
            get => string.IsNullOrEmpty(_name) ? "Временная зона " + Number : _name;
            set => _name = value;
        }

        /// <summary>
        /// Интервалы времени зоны.
        /// </summary>
        public List<TimeInterval> TimeIntervals { get; } = new List<TimeInterval>();

        #endregion

        #region Methods

        public override string ToString() => Name;

        /// <summary>
        /// Reparses after replacing the bytes so the intervals and name match them.
        /// </summary>
        public override void SetData(byte[] data)
        {
            base.SetData(data);
            setData();
        }

        public override byte[] GetData()
        {
            var name = Utils.Utils.SetName(Name, false);
            var data = new byte[DATALENGTH + TimeIntervals.Count * TimeInterval.DATALENGTH + name.Length];
            BitConverter.GetBytes((ushort)TimeIntervals.Count).CopyTo(data, 0);
            data[2] = (byte)name.Length;
            var i = DATALENGTH;
            foreach (var interval in TimeIntervals)
            {
                interval.GetData().CopyTo(data, i);
                i += TimeInterval.DATALENGTH;
            }
            name.CopyTo(data, i);
            return data;
        }

        private void setData()
        {
            // Data shorter than the header leaves the intervals and name untouched.
            if (Data == null || Data.Length < DATALENGTH)
                return;

            TimeIntervals.Clear();
            var count = BitConverter.ToUInt16(Data, 0);
            var nameLength = Data[2];

            var i = DATALENGTH;
            // A truncated interval record ends the loop.
            for (var n = 0; n < count && i + TimeInterval.DATALENGTH <= Data.Length; n++)
            {
                var interval = new byte[TimeInterval.DATALENGTH];
                Array.Copy(Data, i, interval, 0, interval.Length);
                TimeIntervals.Add(new TimeInterval(interval));
                i += TimeInterval.DATALENGTH;
            }

            if (nameLength > 0 && i + nameLength <= Data.Length)
                Name = Utils.Utils.GetName(Data, i, nameLength);
        }

        #endregion
    }
}
