/*
 * A status message for the UI, holding device and info text, a percent and a duration. Its Type
 * decides the brushes used for the text and the progress bar. Only the Type setter raises
 * PropertyChanged, and it does so only for Color and ProgressBarColor; the other setters change
 * values without notifying.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using SolsaRio;
using SolsaRio.Annotations;
using SolsaRio.Enums;

namespace RubiconConfigurator.UI.Helpers
{
	internal class Msg : INotifyPropertyChanged
	{
		private MsgType _type;

		public MsgType Type
		{
			get => _type;
			private set
			{
				// Normal and APPROVE give the same brushes, and ERROR uses one red brush for both.
				// A value outside the listed cases throws before anything is assigned, so the old
				// type and brushes stay.
				switch (value)
				{
					case MsgType.Normal:
						Color = Brushes.Black;
						ProgressBarColor = Brushes.LawnGreen;
						break;
					case MsgType.Warning:
						Color = Brushes.DarkOrange;
						ProgressBarColor = Brushes.Orange;
						break;
					case MsgType.APPROVE:
						Color = Brushes.Black;
						ProgressBarColor = Brushes.LawnGreen;
						break;
					case MsgType.ERROR:
						ProgressBarColor = Color = Brushes.Red;
						break;
					case MsgType.IN_PROGRESS:
						ProgressBarColor = Brushes.LawnGreen;
						Color = Brushes.Coral;
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(value), value, null);
				}

				// Type itself is never announced. Listeners are told about the brushes before
				// _type is stored.
				OnPropertyChanged(nameof(Color));
				OnPropertyChanged(nameof(ProgressBarColor));

				_type = value;
			}
		}

		public string Device { get; set; }
		public string Info { get; set; }
		public byte Duration { get; set; }
		public Brush Color { get; set; }
		public Brush ProgressBarColor { get; set; }
		public int Percent { get; set; }

		/// <summary>
		/// Constructors that take no type leave Color and ProgressBarColor null and Percent zero.
		/// </summary>
		public Msg(string device, string info)
		{
			Device = device;
			Info = info;
		}

		public Msg(string device, string info, int percent, MsgType type) : this(device, info)
		{
			Type = type;
			Percent = percent;
		}

		/// <summary>
		/// Device becomes an empty string.
		/// </summary>
		public Msg(string info, int percent, MsgType msgType) : this(string.Empty, info, percent, msgType)
		{
		}

		public Msg(string info) : this(string.Empty, info)
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(
			this,
			new PropertyChangedEventArgs(propertyName));
	}
}
