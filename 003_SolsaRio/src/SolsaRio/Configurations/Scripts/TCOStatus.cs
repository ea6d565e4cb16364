using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio.Configurations.Scripts
{
    /// <summary>
    /// Ожидаемое состояние ТС в инструкции скрипта. Views two bytes in place with the bit
    /// layout of ExtendedStatus: byte 0 holds fire (bits 0-1), alarm (2-3), trouble (4-5) and
    /// access point (6-7); byte 1 bits 0-1 hold the bypass state and bit 6 on/off.
    /// </summary>
    public sealed class TCOStatus
    {
        private readonly byte[] _data;
        private readonly int _index;

        public TCOStatus(byte[] data, int index)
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

        public AccessPointState APState
        {
            get => (AccessPointState)Utils.Utils.GetBits(_data[_index], 6, 2);
            set => _data[_index] = Utils.Utils.SetBits(_data[_index], 6, (byte)value, 2);
        }

        public BypassState Bypass
        {
            get => (BypassState)Utils.Utils.GetBits(_data[_index + 1], 0, 2);
            set => _data[_index + 1] = Utils.Utils.SetBits(_data[_index + 1], 0, (byte)value, 2);
        }

        /// <summary>
        /// Включено (для выходов).
        /// </summary>
        public bool OnOff
        {
            get => Utils.Utils.GetBit(_data[_index + 1], 6);
            set => _data[_index + 1] = Utils.Utils.SetBit(_data[_index + 1], 6, value);
        }

        /// <summary>
        /// Текстовое описание состояния.
        /// </summary>
        public static string GetDescription(TCOStatus status)
        {
            if (status == null)
                return string.Empty;
            return $"Пожар: {status.FireState.GetString()}; Охрана: {status.AlarmState.GetString()}; " +
                   $"Неисправность: {status.TroubleState.GetString()}; ТД: {status.APState.GetString()}; " +
                   $"Обход: {status.Bypass.GetString()}; {(status.OnOff ? "Включено" : "Выключено")}";
        }
    }
}
