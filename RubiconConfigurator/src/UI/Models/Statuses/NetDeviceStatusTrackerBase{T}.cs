/*
 * Maps a network device's status to the icon, hint and info text shown for its node. The icon
 * depends only on TroubleState: NORM gives the normal icon, LOSTCONNECTION the disconnected one,
 * and every other state the fault icon. The hint puts a configuration error ahead of any trouble
 * state, and the info text adds the error code's name in brackets unless the code is
 * CODE_NOT_USED.
 */
using RubiconConfigurator.UI.Statuses;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Models.Statuses
{
    /// <summary>
    /// Менеджер статусов, описывает возможные состояния и их представления
    /// </summary>
    internal class NetDeviceStatusTrackerBase<T> : StatusTrackerBase<NetDeviceVM> where T : ConfigObjectBase
    {
        public NetDeviceStatusTrackerBase(NetDeviceVM visualObject) : base(visualObject)
        { }

        protected override string GetImage()
        {
            switch (Status.TroubleState)
            {
                case TroubleState.NORM:
                    return "Rs485DeviceNorm.png";
                case TroubleState.LOSTCONNECTION: return "Rs485DeviceDisconnected.png"; 
                default: return "Rs485DeviceFault.png";
            }
        }

        protected override string GetHint()
        {
            string state = "";
            // ErrorStatus wins over any trouble state, so a device with both shows only the
            // configuration error.
            if (Status.ErrorStatus) return "Ошибка конфигурации (попробуйте записать сетевое устройство)";
            // A trouble state other than WARNING, TROUBLE or LOSTCONNECTION leaves state empty, so
            // the hint falls back to Норма.
            if (Status.TroubleState != TroubleState.NORM)
            {
                if (state != "") state += ", ";
                if (Status.TroubleState == TroubleState.WARNING)
                {
                    state += "Предупреждение";
                }
                else if (Status.TroubleState == TroubleState.TROUBLE)
                {
                    state += "Неисправность";
                }
                else if (Status.TroubleState == TroubleState.LOSTCONNECTION)
                {
                    state += "Нет связи";
                }
            }

            return string.IsNullOrEmpty(state) ? "Норма" : state;
        }

        /// <summary>
        /// Example: CODE_NOT_USED gives an empty string; any other code gives a space and its
        /// GetString name in brackets.
        /// </summary>
        protected override string GetInfo() => ErrorCode != ERRORCODE.CODE_NOT_USED ? " (" + ErrorCode.GetString() + ")" : "";
    }
}
