/*
 * Turns one controller log event into display strings. The source and destination SNIDs become
 * device names, the user number becomes a name, and the command or status picks the event text and
 * the background colour. All of this is worked out once, in the constructor. An event marked
 * WithoutSnid skips that work, which leaves LogEvent, SrcArea, SrcTCO and User null and the
 * background at its default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RubiconConfigurator.UI.Helpers.Extensions;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Helpers
{
	internal class RubiconLogEvent
	{
		private readonly Dictionary<UInt64, String> _userNames;
		private readonly Dictionary<UInt64, String> _deviceNames;
		private readonly RequestStructs.LogEvent _event;

		/// <summary>
		/// Formatted with the current UI culture, so the text depends on the machine's regional
		/// settings.
		/// </summary>
		public string EventTime => _event.EventTime.ToString(CultureInfo.CurrentCulture);
		public uint Background => (uint)_background;
		public string LogEvent { get; private set; }
		public string SrcArea { get; private set; }
		public string SrcTCO { get; private set; }
		public string User { get; private set; }
		public string Additional { get; }

		private ColorType _background;

		public RubiconLogEvent(RequestStructs.LogEvent logEvent, Dictionary<ulong, string> allUsersNames,
			Dictionary<ulong, string> allDevicesNames)
		{
			_userNames = allUsersNames;
			_deviceNames = allDevicesNames;
			_event = logEvent;
			if (_event.WithoutSnid)
				return;
			decodeSNID();
		}

		private void decodeSNID()
		{
			// When the destination ID lies strictly between 0x4000 and 0x5000, its name fills
			// SrcArea and the source's name fills SrcTCO. Names that are not found fall back to
			// the SNID's own text.
			if (_event.SnidDest.ID > 0x4000 && _event.SnidDest.ID < 0x5000)
			{
				// The device-name key puts the SNID's ID in the top 16 bits above the serial
				// number. For example, ID 0x4001 with serial 0x12 gives 0x4001000000000012.
				UInt64 destSerial = (UInt64) _event.SnidDest.ID << 48 | _event.SnidDest.SerialNumber;
				if (!_deviceNames.TryGetValue(destSerial, out String destDevice))
					destDevice = _event.SnidDest.ToString();
				UInt64 srcSerial = (UInt64) _event.SnidSrc.ID << 48 | _event.SnidSrc.SerialNumber;
				if (!_deviceNames.TryGetValue(srcSerial, out String sourceDevice))
					sourceDevice = _event.SnidSrc.ToString();
				SrcArea = destDevice;
				SrcTCO = sourceDevice;
			}
			else
			{
				UInt64 srcSerial = (UInt64) _event.SnidSrc.ID << 48 | _event.SnidSrc.SerialNumber;
				if (!_deviceNames.TryGetValue(srcSerial, out String sourceDevice))
					sourceDevice = _event.SnidSrc.ToString();
				// When the destination is outside the range but the source is inside it, the
				// source's name fills SrcArea and SrcTCO shows "-".
				if (_event.SnidSrc.ID > 0x4000 && _event.SnidSrc.ID < 0x5000)
				{
					SrcArea = sourceDevice;
					SrcTCO = "-";
				}
				else
				{
					// SrcArea stays "-" unless the destination has a known name; this branch has
					// no fallback to the SNID text.
					SrcArea = "-";
					UInt64 destSerial = (UInt64) _event.SnidDest.ID << 48 | _event.SnidDest.SerialNumber;
					if (_deviceNames.TryGetValue(destSerial, out String destDevice))
						SrcArea = destDevice;
					SrcTCO = sourceDevice;
				}
			}

			// A nonzero Command is shown as a user command with the command colour. Otherwise the
			// status is shown as a hint and its colour.
			if (_event.Command != 0)
			{
				if (_event.UserNum == 0)
					User = "Администратор";
				else if (_event.UserNum == 0xFFFF)
					User = string.Empty;
				else
				{
					// The user key puts the user number above bit 32 and the controller's complex
					// ID (from the event's serial number) in the low 32 bits, as UserVM names users,
					// so the same user number on different controllers does not clash.
					UInt64 userSerial = (UInt64) _event.UserNum << 32 | new HID(NetDevType.PPK, (ushort)_event.DeviceID).ComplexID;
					if (_userNames.TryGetValue(userSerial, out String name))
						User = name;
					else
						User = "Пользователь " + _event.UserNum;
				}

				LogEvent = _event.Command.GetString();
				LogEvent += parseAdditionalCommandData();
				_background = ColorType.COLOR_COMMAND;
			}
			else
			{
				// A destination ID of 0 always gets the TCO hint. Otherwise a source in the
				// 0x4000–0x5000 range gets the area hint.
				if (_event.SnidDest.ID == 0)
				{
					LogEvent = _event.Status.GetTCOHint();
					_background = _event.Status.GetTCOColorType();
				}
				else
				{
					if (_event.SnidSrc.ID > 0x4000 && _event.SnidSrc.ID < 0x5000)
					{
						LogEvent = _event.Status.GetAreaHint();
						_background = _event.Status.GetAreaColorType();
					}
					else
					{
						LogEvent = _event.Status.GetTCOHint();
						_background = _event.Status.GetTCOColorType();
					}
				}
			}
		}

		private string parseAdditionalCommandData()
		{
			String result = string.Empty;
			// A missing or short parameter array (fewer than 4 bytes) adds nothing to the text.
			if (_event.AdditionParams == null || _event.AdditionParams.Length < 4)
				return result;
			switch (_event.Command)
			{
				case CMDCODE.SET_PASS:
				case CMDCODE.SET_PASS_RULES:
				case CMDCODE.RESET_PASS_RULES:
					// Bytes 2 and 3 hold the target user number, read in the machine's byte order.
					// User 5 builds the key (5 << 32) | complex ID, which gives ": name" or ":
					// Пользователь 5".
					UInt16 userNumber = BitConverter.ToUInt16(_event.AdditionParams, 2);
					UInt64 userSerial = (UInt64) userNumber << 32 | new HID(NetDevType.PPK, (ushort)_event.DeviceID).ComplexID;
					if (!_userNames.TryGetValue(userSerial, out result))
						result = "Пользователь " + userNumber;
					result = ": " + result;
					break;
			}

			return result;
		}
	}
}
