/*
 * Parses hand-built panel records and checks the decoded fields. One record is a RequestedStatus
 * for an object's state; the others are LogEvent records in both their user and status forms.
 */
using System;
using System.Linq;
using RequestStructs;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.SNIDs;
using Xunit;

namespace SolsaRio.Tests
{
    /// <summary>
    /// Records the panel sends: object statuses and log events.
    /// </summary>
    public class RecordTests
    {
        /// <summary>
        /// Fixed SNIDs whose Data bytes are spliced into the records and expected back from the
        /// parsed fields.
        /// </summary>
        private static readonly SNID _area = new SNID(0x11223344, 0x4001);
        private static readonly SNID _object = new SNID(0x0C000C55, 0x2805);

        [Fact]
        public void ObjectStatus()
        {
            // Fire = 2 (bits 0-1), alarm = 1 (bits 2-3); bypass = 1 (bits 0-1), Wait (bit 2).
            var data = _area.Data.Concat(_object.Data).Concat(new byte[] { 0x06, 0x05 })
                .Concat(BitConverter.GetBytes((ushort)ERRORCODE.CODE_TAMPER)).ToArray();

            // Layout: area SNID, object SNID, two status bytes, then the error code as a ushort.
            // 0x06 is binary 0110, giving 2 in bits 0-1 and 1 in bits 2-3; 0x05 is 0101, giving
            // bypass 1 with bit 2 set.
            var status = new RequestedStatus(data);

            Assert.Equal(_area, status.AreaSNID);
            Assert.Equal(_object, status.ObjSNID);
            Assert.Equal((FireState)2, status.Status.FireState);
            Assert.Equal((AlarmState)1, status.Status.AlarmState);
            Assert.Equal((BypassState)1, status.Status.Bypass);
            Assert.True(status.Status.Wait);
            Assert.Equal(ERRORCODE.CODE_TAMPER, status.ErrorCode);

            // A new value replaces the field's bits and leaves the other fields as they were.
            status.Status.FireState = FireState.ATTENTION;
            // Setting APState after FireState must disturb neither, nor the untouched AlarmState.
            status.Status.APState = AccessPointState.BLOCKED;
            Assert.Equal(FireState.ATTENTION, status.Status.FireState);
            Assert.Equal(AccessPointState.BLOCKED, status.Status.APState);
            Assert.Equal((AlarmState)1, status.Status.AlarmState);
        }

        [Fact]
        public void LogEvents()
        {
            var time = new DateTime(2024, 3, 15, 10, 20, 30);
            // Log layout: packed time, destination and source SNIDs, command, two bytes holding a
            // user number or a status, error code, then any extra bytes.
            byte[] record(CMDCODE cmd, byte[] statusOrUser, params byte[] extra) =>
                BitConverter.GetBytes(Clock.PackTime(time)).Concat(_area.Data).Concat(_object.Data)
                    .Concat(BitConverter.GetBytes((ushort)cmd)).Concat(statusOrUser)
                    .Concat(BitConverter.GetBytes((ushort)ERRORCODE.CODE_DOOR_OPENED)).Concat(extra).ToArray();

            var byUser = new LogEvent(record(CMDCODE.CMDCODE_ARM, BitConverter.GetBytes((ushort)17)));
            // With command 0 the same two bytes are read as status: 0x01 gives fire state 1 and
            // the user number stays 0.
            var status = new LogEvent(record((CMDCODE)0, new byte[] { 0x01, 0x00 }));

            Assert.Equal(time, byUser.EventTime);
            Assert.Equal(_area, byUser.SnidDest);
            Assert.Equal(_object, byUser.SnidSrc);
            Assert.Equal(CMDCODE.CMDCODE_ARM, byUser.Command);
            Assert.Equal(17, byUser.UserNum);
            Assert.Equal(ERRORCODE.CODE_DOOR_OPENED, byUser.ErrorCode);
            Assert.Equal((FireState)1, status.Status.FireState);
            Assert.Equal(0, status.UserNum);
        }
    }
}
