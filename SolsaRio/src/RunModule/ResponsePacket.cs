/*
 * Parses incoming bytes into response objects. ResponsePacket.TryParse scans a copy of the buffer
 * with a state machine for frames headed 0xB6 0x49 0x22, unescapes 0xB6, checks the CRC and
 * returns the first valid frame, leaving the caller's list unchanged. ResponseEthPacket.TryParse
 * trims one buffer headed 0xB9 0x46 0x22 and checks it whole; that frame carries a transaction
 * number after the CRC. Both split the payload into a state word, a command, a two-byte return
 * code and the remaining data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace RunModule
{
	[SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
	internal class ResponsePacket
	{
		#region Private parts
		/// <summary>
		/// Each value names the field just consumed; for example, Length means the length byte has
		/// been read and data bytes are being collected. TryParse compares these values with &lt;
		/// and &gt;, so their order matters.
		/// </summary>
		private enum ParseState
		{
			Initial,
			FirstStart,
			SecondStart,
			PPKType,
			SerialFirst,
			SerialSecond,
			Length,
			Data,
			CrcFirst,
			CrcSecond,
			EndFF
		}

		#endregion

		#region Protected parts

		protected static readonly byte SLAVE_FIRST_START_BYTE = 0xB9;
		protected static readonly byte SLAVE_SECOND_START_BYTE = 0x46;

		protected static readonly byte MASTER_FIRST_START_BYTE = 0xB6;
		protected static readonly byte MASTER_SECOND_START_BYTE = 0x49;

		protected static readonly byte PACKET_START_STOP_EX = 0xFF;
		protected static readonly byte PACKET_START_STOP_EX_2 = 0x55;

		protected ResponsePacket(ushort address, Protocol.StateWord stateWord, Protocol.Commands baseCommand, Protocol.ReturnCodes returnCode, IEnumerable<byte> data)
		{
			Address = address;
			Data = new List<byte>(data);
			State = stateWord;
			BaseCommand = baseCommand;
			ReturnCode = returnCode;
		}

		/// <summary>
		/// Removes the first end bytes of source unless end is -1, and returns whether it did.
		/// </summary>
		private static bool cleanGarbageData(List<byte> source, int end)
		{
			if (end != -1)
			{
				source.RemoveRange(0, end);
			}
			return end != -1;
		}

		#endregion

		#region Public

		internal uint Address { get; private set; }
		internal Protocol.StateWord State { get; private set; }
		internal Protocol.Commands BaseCommand { get; private set; }
		internal Protocol.ReturnCodes ReturnCode { get; private set; }
		internal List<byte> Data { get; private set; }
		// ReSharper disable once SwitchStatementMissingSomeCases
		internal static bool TryParse(List<byte> source, out ResponsePacket result)
		{
			result = null;
			var testSource = new List<byte>(source);
			var state = ParseState.Initial;
			// Holds a 0xB6 seen inside a frame until the next byte shows whether it was escaped.
			byte? blackHole = null;
			byte length = 0;
			ushort serial = 0;
			ushort crc = 0;
			var protoString = new List<byte>();
			var answerData = new List<byte>();
			while (testSource.Count > 0)
			{
				if (state == ParseState.Initial)
				{
					blackHole = null;
					length = 0;
					crc = 0;
					serial = 0;
					answerData.Clear();
					protoString.Clear();
				}
				var b = testSource.First();
				if (blackHole != null)
				{
					// A held 0xB6 that is not followed by 0x00 was a real frame start. It is put
					// back and parsing restarts from it. With a 0x00, the held byte takes its
					// place and is processed, and the 0x00 is removed at the end of the step.
					if (b != 0x00)
					{
						state = ParseState.Initial;
						testSource.Insert(0, blackHole.Value);
						blackHole = null;
						continue;
					}
					b = blackHole.Value;
					blackHole = null;
				}
				else if (state >= ParseState.SecondStart && state <= ParseState.CrcFirst && b == MASTER_FIRST_START_BYTE)
				{
					// From the 0x22 type byte through the high CRC byte, a 0xB6 is treated as an
					// escape candidate rather than as data.
					blackHole = b;
					testSource.RemoveAt(0);
					continue;
				}
				switch (state)
				{
				case ParseState.Initial:
					state = b == MASTER_FIRST_START_BYTE ? ParseState.FirstStart : ParseState.Initial;
					break;
				case ParseState.FirstStart:
					state = b == MASTER_SECOND_START_BYTE ? ParseState.SecondStart : ParseState.Initial;
					break;
				case ParseState.SecondStart:
					state = b == 0x22 ? ParseState.PPKType : ParseState.Initial;
					break;
				case ParseState.PPKType:
					serial = b;
					state = ParseState.SerialFirst;
					break;
				case ParseState.SerialFirst:
					serial |= (ushort)(b << 8);
					state = ParseState.SerialSecond;
					break;
				case ParseState.SerialSecond:
					length = b;
					state = ParseState.Length;
					break;
				// Collects exactly length data bytes; the byte after them is taken as the low CRC
				// byte.
				case ParseState.Length:
					if (answerData.Count < length)
					{
						answerData.Add(b);
					}
					else
					{
						crc = b;
						state = ParseState.CrcFirst;
					}
					break;
				case ParseState.CrcFirst:
					crc |= (ushort)(b << 8);
					state = ParseState.CrcSecond;
					break;
				case ParseState.CrcSecond:
					state = (b == PACKET_START_STOP_EX || b == PACKET_START_STOP_EX_2) ? ParseState.EndFF : ParseState.Initial;
					break;
				default:
					throw new InvalidOperationException("axrbc: poll. Unexpected ParseState " + state);
				}
				// The CRC covers 0xB6 0x49 0x22, both serial bytes, the length byte and the
				// unescaped data, but neither CRC byte.
				if (state > ParseState.Initial && state < ParseState.CrcFirst)
				{
					protoString.Add(b);
				}
				testSource.RemoveAt(0);
				if (state == ParseState.EndFF)
				{
					var calcedCrc = Utils.CalcCrc(protoString);
					if (calcedCrc != crc)
					{
						state = ParseState.Initial;
						continue;
					}
					// The first two data bytes are the state word and the command, the next two
					// are the return code in machine order, and the rest is the payload.
					result = new ResponsePacket(serial, (Protocol.StateWord) answerData[0], (Protocol.Commands) answerData[1], (Protocol.ReturnCodes) BitConverter.ToUInt16(answerData.GetRange(2, 2).ToArray(), 0), answerData.Skip(4));
					return true;
				}
			}
			return false;
		}

		#endregion
	}

	[SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
	internal class ResponseEthPacket : ResponsePacket
	{
		internal ushort TransactionNumber { get; private set; }

		private ResponseEthPacket(ushort address, Protocol.StateWord stateWord, Protocol.Commands baseCommand, Protocol.ReturnCodes returnCode, IEnumerable<byte> data, ushort transactionNumber)
			: base(address, stateWord, baseCommand, returnCode, data)
		{
			TransactionNumber = transactionNumber;
		}

		internal static bool TryParse(List<byte> source, out ResponseEthPacket result)
		{
			// The trimming below changes source itself.
			result = null;
			// trim source first: remove all trailing and leading zeros and 0xFF
			while (source.Count > 0 && (source[0] == 0x00 || (source[0] == PACKET_START_STOP_EX || source[0] == PACKET_START_STOP_EX_2)))
			{
				source.RemoveAt(0);
			}
			if (source.Count > 0 && (source.Last() == PACKET_START_STOP_EX || source.Last() == PACKET_START_STOP_EX_2))
			{
				source.RemoveAt(source.Count - 1);
			}
			// 14 bytes is the shortest frame: 3 header, 2 serial, 1 length, 4 for state word,
			// command and return code, 2 CRC and 2 transaction number.
			if (source.Count < 14 || source[0] != SLAVE_FIRST_START_BYTE || source[1] != SLAVE_SECOND_START_BYTE || source[2] != 0x22) // no way to be a correct packet
			{
				return false;
			}
			var destinationList = new List<byte>
			{
				SLAVE_FIRST_START_BYTE,
				SLAVE_SECOND_START_BYTE,
				0x22
			};
			for (var i = 3; i < source.Count; i++)
			{
				// Each 0xB9 or 0xB6 after the header must be followed by 0x00, which is skipped. A
				// marker at the end of the buffer, or before any other byte, rejects it.
				if (source[i] == SLAVE_FIRST_START_BYTE || source[i] == MASTER_FIRST_START_BYTE) // hold up a minute - this is staffing char!
				{
					if (i + 1 >= source.Count || source[i + 1] != 0x00) // no way! packet corrupted
					{
						return false;
					}
					destinationList.Add(source[i]);
					i++;
				}
				else
				{
					destinationList.Add(source[i]);
				}
			}

			// The last four bytes are the CRC and the transaction number, so the CRC runs from the
			// header through the data.
			var checkCrc = Utils.CalcCrc(destinationList.Take(destinationList.Count - 4));
			var realCrc = BitConverter.ToUInt16(destinationList.GetRange(destinationList.Count - 4, 2).ToArray(), 0);
			if (checkCrc != realCrc) // no way! packet is corrupted
			{
				return false;
			}

			// The length byte counts state word, command, return code and data, so the unescaped
			// frame must be exactly length + 10 bytes; for example, length 6 means 16 bytes
			// holding 2 data bytes.
			if ((destinationList.Count - 10) != destinationList[5])
			{
				return false;
			}
			result = new ResponseEthPacket(
				BitConverter.ToUInt16(destinationList.GetRange(3, 2).ToArray(), 0),
				(Protocol.StateWord) destinationList[6], 
				(Protocol.Commands) destinationList[7], 
				(Protocol.ReturnCodes) BitConverter.ToUInt16(destinationList.GetRange(8, 2).ToArray(), 0),
				destinationList.Skip(10).Take(destinationList[5] - 4),
				BitConverter.ToUInt16(destinationList.GetRange(destinationList.Count - 2, 2).ToArray(), 0));
			return true;
		}
	}
}
