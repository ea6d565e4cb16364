using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio.Configurations.Scripts
{
    /// <summary>
    /// Ожидаемое состояние области в инструкции скрипта. Views two bytes in place with the bit
    /// layout of ExtendedStatus: byte 0 holds fire (bits 0-1), alarm (2-3), trouble (4-5) and
    /// extinguishing (6-7); byte 1 bits 0-1 hold the bypass state.
    /// </summary>
    public class AreaStatus
    {
        protected readonly byte[] _data;
        protected readonly int _index;

        public AreaStatus(byte[] data, int index)
        {
            _data = data;
            _index = index;
        }

        public FireState FireState
        {
            get => (FireState)Utils.Utils.GetBits(_data[_index], 0, 2);
            set => _data[_index] = Utils.Utils.SetBits(_data[_index], 0, (byte)value, 2);
        }

        public AlarmState AlarmState
        {
            get => (AlarmState)Utils.Utils.GetBits(_data[_index], 2, 2);
            set => _data[_index] = Utils.Utils.SetBits(_data[_index], 2, (byte)value, 2);
        }

        public TroubleState TroubleState
        {
            get => (TroubleState)Utils.Utils.GetBits(_data[_index], 4, 2);
            set => _data[_index] = Utils.Utils.SetBits(_data[_index], 4, (byte)value, 2);
        }

        public EXTINGUISHINGSTATE ExtinguishingState
        {
            get => (EXTINGUISHINGSTATE)Utils.Utils.GetBits(_data[_index], 6, 2);
            set => _data[_index] = Utils.Utils.SetBits(_data[_index], 6, (byte)value, 2);
        }

        public BypassState Bypass
        {
            get => (BypassState)Utils.Utils.GetBits(_data[_index + 1], 0, 2);
            set => _data[_index + 1] = Utils.Utils.SetBits(_data[_index + 1], 0, (byte)value, 2);
        }

        /// <summary>
        /// Текстовое описание состояния, e.g. "Пожар: Норма; Охрана: Тревога; ...".
        /// </summary>
        public static string GetDescription(AreaStatus status)
        {
            if (status == null)
                return string.Empty;
            return $"Пожар: {status.FireState.GetString()}; Охрана: {status.AlarmState.GetString()}; " +
                   $"Неисправность: {status.TroubleState.GetString()}; Тушение: {status.ExtinguishingState.GetString()}; " +
                   $"Обход: {status.Bypass.GetString()}";
        }
    }
}
