/*
 * Holds bindable settings for a group of RK devices: address, count, retry count, timing interval
 * and device type. Each setter goes through Prism's SetProperty, which raises PropertyChanged only
 * when the value actually changes.
 */
using Prism.Mvvm;
using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;

namespace RubiconConfigurator.UI.Helpers
{
	public class RkDeviceData : BindableBase
	{
		private byte _address;
		private byte _count;
		private byte _retry;
		private RieltaType _rieltaType;
		private TimingInterval _timingInterval;

		public TimingInterval Interval
		{
			get => _timingInterval;
			set => SetProperty(ref _timingInterval, value);
		}

		public RieltaType Type
		{
			get => _rieltaType;
			set => SetProperty(ref _rieltaType, value);
		}

		public byte Address
		{
			get => _address;
			set => SetProperty(ref _address, value);
		}

		public byte Count
		{
			get => _count;
			set => SetProperty(ref _count, value);
		}

		public byte Retry
		{
			get => _retry;
			set => SetProperty(ref _retry, value);
		}

		/// <summary>
		/// A new instance goes through the same routine as a reset, so both hold identical values.
		/// </summary>
		public RkDeviceData()
		{
			SetDefaultParams();
		}

		/// <summary>
		/// The defaults are address 1, one device, 5 retries, INTERVAL_NOT and PD_RK; this is also called
		/// to reset.
		/// </summary>
		internal void SetDefaultParams()
		{
			Address = 1;
			Count = 1;
			Retry = 5;
			Interval = TimingInterval.INTERVAL_NOT;
			Type = RieltaType.PD_RK;
		}
	}
}
