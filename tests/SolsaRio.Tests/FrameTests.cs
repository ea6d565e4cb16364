/*
 * Builds a panel reply by hand, with CRC, transaction number and byte stuffing. It checks that
 * PPKNetworkResponse.TryParse gets back each header field and the payload, and that it refuses the
 * frame once one CRC bit is flipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RunModule;
using RunModule.Protocol;
using Xunit;

namespace SolsaRio.Tests
{
    /// <summary>
    /// The panel's TCP reply frame: start bytes inside the frame are stuffed with a following 00, and a frame whose CRC
    /// does not fit is refused.
    /// </summary>
    public class FrameTests
    {
        /// <summary>
        /// Holds both 0xB6 and 0xB9, so stuffing also happens inside the payload.
        /// </summary>
        private static readonly byte[] _payload = { 0x01, 0xB6, 0x02, 0xB9, 0x03 };

        private static List<byte> reply(Func<List<byte>, List<byte>> corrupt = null)
        {
            // Serial 0x1234 is laid down low byte first (0x34, 0x12), and the length byte is 4 + 5
            // = 9.
            var frame = new List<byte> { 0xB9, 0x46, (byte)NetDevTypes.PPK, 0x34, 0x12, (byte)(4 + _payload.Length),
                (byte)StateWord.NEW_STATUSES, (byte)Commands.READ_FILE, (byte)ReturnCodes.EOF, 0x00 };
            frame.AddRange(_payload);
            // The CRC covers the header and payload only, since it is computed before the
            // transaction number is appended.
            frame.AddRange(BitConverter.GetBytes(RunModule.Utils.CalcCrc(frame)));
            frame.AddRange(BitConverter.GetBytes((ushort)0xB607));
            // Corruption is applied before stuffing, so the bytes sent stay correctly stuffed.
            frame = corrupt?.Invoke(frame) ?? frame;
            var stuffed = new List<byte>();
            for (var i = 0; i < frame.Count; i++)
            {
                stuffed.Add(frame[i]);
                // Indexes 0 to 2 are never stuffed, so the leading 0xB9 goes out bare. 0xB607 is
                // written as 07 B6, so that B6 also gets a 00.
                if (i > 2 && (frame[i] == 0xB9 || frame[i] == 0xB6))
                    stuffed.Add(0x00);
            }
            return stuffed;
        }

        [Fact]
        public void StuffedReplyIsParsedWhole()
        {
            Assert.True(PPKNetworkResponse.TryParse(reply(), out var response));

            Assert.Equal((ushort)0x1234, response.Serial);
            Assert.Equal(Commands.READ_FILE, response.BaseCommand);
            Assert.Equal(ReturnCodes.EOF, response.ReturnCode);
            Assert.Equal(StateWord.NEW_STATUSES, response.State);
            Assert.Equal(_payload, response.Data);
            Assert.Equal((ushort)0xB607, response.TransactionNumber);
        }

        [Fact]
        public void ReplyWithWrongCrcIsRefused()
        {
            var broken = reply(frame => { frame[frame.Count - 4] ^= 0x01; return frame; });

            Assert.False(PPKNetworkResponse.TryParse(broken, out _));
        }
    }
}
