/*
 * Splits a record into a 4-byte event index and a LogEvent parsed from the remaining bytes. Under
 * 4 bytes leaves Event null, and exactly 4 gives an event with no fields parsed.
 */
using System;
using SolsaRio;

namespace RequestStructs
{
    public class LogEventRecord
    {
        public Int32 EventIndex { get; }
        public LogEvent Event { get; }

        public LogEventRecord(byte[] data)
        {
            if (data == null || data.Length < 4)
                return;

            EventIndex = BitConverter.ToInt32(data, 0);

            var eventData = new byte[data.Length - 4];
            Array.Copy(data, 4, eventData, 0, eventData.Length);
            Event = new LogEvent(eventData);
        }
    }
}
