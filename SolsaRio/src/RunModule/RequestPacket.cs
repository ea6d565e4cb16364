/*
 * Builds outgoing request frames as byte lists: a three-byte header, then serial, length, command,
 * data and CRC, with later header-like bytes escaped by a following 0x00. GetBytes() gives the
 * form headed 0xB9 0x46 and wrapped in 0xFF bytes. GetBytes(transactionNumber) gives the form
 * headed 0xB6 0x49, with a trailing transaction number and no 0xFF wrapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RunModule
{
	internal class RequestPacket
	{
		#region Protected parts

		protected static readonly byte SLAVE_FIRST_START_BYTE = 0xB9;
		protected static readonly byte SLAVE_SECOND_START_BYTE = 0x46;

		protected static readonly byte MASTER_FIRST_START_BYTE = 0xB6;
		protected static readonly byte MASTER_SECOND_START_BYTE = 0x49;

		protected static readonly byte PACKET_START_STOP_EX = 0xFF;

		#endregion

		#region Public

		internal ushort Serial { get; private set; }
		internal Protocol.Commands Command { get; private set; }
		internal List<byte> Data { get; private set; }

		internal RequestPacket(ushort serial, Protocol.Commands command, params byte[] data)
		{
			Serial = serial;
			Command = command;
			Data = new List<byte>(data);
		}
		internal RequestPacket(ushort serial, Protocol.Commands command)
		{
			Serial = serial;
			Command = command;
			Data = new List<byte>();
		}
		internal RequestPacket(ushort serial, Protocol.Commands command, IEnumerable<byte> data)
		{
			Serial = serial;
			Command = command;
			Data = new List<byte>(data);
		}

		/// <summary>
		/// Serial is written in BitConverter's machine byte order. The length byte counts the
		/// command plus the data, so empty Data gives 1, and 255 or more data bytes wrap modulo
		/// 256. The CRC covers every byte already in destination, including the header.
		/// </summary>
		protected void appendCommonData(List<byte> destination)
		{
			destination.AddRange(BitConverter.GetBytes(Serial));
			destination.Add((byte)(Data.Count + 1));
			destination.Add((byte)Command);
			destination.AddRange(Data);
			destination.AddRange(BitConverter.GetBytes(Utils.CalcCrc(destination)));
		}
		/// <summary>
		/// The first three bytes (the header) are copied unchanged. Each later byte that matches
		/// either marker gets a 0x00 after it, so 41 B9 becomes 41 B9 00.
		/// </summary>
		protected static List<byte> staffData(List<byte> nonStaffedData, byte byteToBeStaffed, byte? secondByteToBeStaffed)
		{
			var result = new List<byte>();
			for (var i = 0; i < nonStaffedData.Count; i++)
			{
				result.Add(nonStaffedData[i]);
				if (i <= 2)
				{
					continue;
				}
				if (nonStaffedData[i] == byteToBeStaffed || (secondByteToBeStaffed != null && nonStaffedData[i] == secondByteToBeStaffed.Value))
				{
					result.Add(0);
				}
			}
			return result;
		}

		internal List<byte> GetBytes()
		{
			var result = new List<byte>
			{
				SLAVE_FIRST_START_BYTE,
				SLAVE_SECOND_START_BYTE,
				0x22
			};
			appendCommonData(result);
			var stuffedData = staffData(result, SLAVE_FIRST_START_BYTE, MASTER_FIRST_START_BYTE);
			stuffedData.Insert(0, PACKET_START_STOP_EX);
			stuffedData.Add(PACKET_START_STOP_EX);
			return stuffedData;
		}

		internal List<byte> GetBytes(ushort transactionNumber)
		{
			var result = new List<byte>
			{
				MASTER_FIRST_START_BYTE,
				MASTER_SECOND_START_BYTE,
				0x22
			};
			appendCommonData(result);
			// The transaction number follows the CRC, so the CRC doesn't cover it, but it is still
			// escaped below.
			result.AddRange(BitConverter.GetBytes(transactionNumber));
			return staffData(result, MASTER_FIRST_START_BYTE, null);
		}

		public override string ToString()
		{
			return string.Join(" ", GetBytes().Select(b => b.ToString("X2")));
		}

		#endregion
	}
}
