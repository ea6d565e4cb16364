using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio.Configurations.Scripts
{
    /// <summary>
    /// Ожидаемое состояние ТС в инструкции скрипта. Same two bytes as <see cref="AreaStatus"/>,
    /// but bits 6-7 of byte 0 hold the access point state, and byte 1 bit 6 on/off.
    /// </summary>
    public sealed class TCOStatus : AreaStatus
    {
        public TCOStatus(byte[] data, int index) : base(data, index)
        {
        }

        public AccessPointState APState
        {
            get => (AccessPointState)Utils.Utils.GetBits(_data[_index], 6, 2);
            set => _data[_index] = Utils.Utils.SetBits(_data[_index], 6, (byte)value, 2);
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
