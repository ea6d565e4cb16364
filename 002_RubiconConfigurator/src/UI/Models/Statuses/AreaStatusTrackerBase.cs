using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Statuses;
using SolsaRio;
using SolsaRio.Enums;

namespace RubiconConfigurator.UI.Models.Statuses
{
    /// <summary>
    /// Менеджер статусов, описывает возможные состояния и их представления
    /// </summary>
    internal class AreaStatusTrackerBase : StatusTrackerBase<AreaVM>
    {
        public AreaStatusTrackerBase(AreaVM visualObject) : base(visualObject)               
        {}
        
        /// <summary>
        /// Priority order: extinguishing, then fire, then alarm, then trouble; the first match
        /// decides the icon.
        /// </summary>
        protected override string GetImage()
        {
            switch (Status.ExtinguichingState)
            {
                case EXTINGUISHINGSTATE.ABORT:
                case EXTINGUISHINGSTATE.COMPLETEV:
                case EXTINGUISHINGSTATE.COMPLETEP:
                    return "AreaFire.png";
            }
            switch (Status.FireState)
            {
                case FireState.ATTENTION: return "AreaAttention.png";
                case FireState.FIRE: return "AreaFire.png";
            }
            switch (Status.AlarmState)
            {
                case AlarmState.Burgular:
                case AlarmState.Hold:
                case AlarmState.Silent:
                    return "AreaAlarm.png";
            }
            switch (Status.TroubleState)
            {
                case TroubleState.Fine: 
                    // With no trouble, armed status comes before not ready, and not ready before
                    // bypass.
                    if (Status.AutomaticsOn || Status.AlarmEnabled) return "AreaArmed.png";
                    if (Status.NotReady) return "AreaNotReady.png";
                    if (Status.Bypass != BypassState.Normal) return "AreaBypass.png";
                    return "AreaDisarmed.png";
                default: return "AreaFault.png";
            }
        }

        /// <summary>
        /// Builds a comma-separated list of every active condition, e.g. "Пожар 1 (Внимание), На
        /// охране"; a configuration error replaces the whole list.
        /// </summary>
        protected override string GetHint()
        {
            string state = "";
            if (Status.ErrorStatus) return "Ошибка конфигурации (попробуйте записать область)";
            if (Status.ExtinguichingState != EXTINGUISHINGSTATE.NORMAL)
            {
                // State is still empty here, so this check only keeps the pattern the same in
                // every block.
                if (state != "") state += ", ";
                if (Status.ExtinguichingState == EXTINGUISHINGSTATE.COMPLETEV)
                {
                    state += "Пожаротушение закончено";
                }
                else if (Status.ExtinguichingState == EXTINGUISHINGSTATE.ABORT)
                {
                    state += "Идет эвакуация";
                }
                else if (Status.ExtinguichingState == EXTINGUISHINGSTATE.COMPLETEP)
                {
                    state += "Идет пожаротушение";
                }
            }
            if (Status.FireState != FireState.OK)
            {
                if (state != "") state += ", ";
                if (Status.FireState == FireState.ATTENTION)
                {
                    state += "Пожар 1 (Внимание)";
                }
                else
                {
                    state += "Пожар 2 (Пожар)";
                }
            }
            if (Status.AlarmState != AlarmState.No)
            {
                if (state != "") state += ", ";
                if (Status.AlarmState == AlarmState.Burgular)
                {
                    state += "Проникновение";
                }
                else if (Status.AlarmState == AlarmState.Hold)
                {
                    state += "Тревога";
                }
                else if (Status.AlarmState == AlarmState.Silent)
                {
                    state += "Тихая тревога";
                }
            }
            if (Status.TroubleState != TroubleState.Fine)
            {
                if (state != "") state += ", ";
                state += "Есть неисправности";
            }
            if (Status.AutomaticsOn)
            {
                if (state != "") state += ", ";
                state += "Автоматика Включена";
            }
            if (Status.AlarmEnabled)
            {
                if (state != "") state += ", ";
                state += "На охране";
            }
            if (Status.Tampered)
            {
                if (state != "") state += ", ";
                state += "Технологический сигнал";
            }
            if (Status.NotReady)
            {
                if (state != "") state += ", ";
                state += "Не готова";
            }
            if (Status.Wait)
            {
                if (state != "") state += ", ";
                state += "Сброс (попытка восстановления)";
            }
            if (Status.Bypass != BypassState.Normal)
            {
                if (state != "") state += ", ";
                state += "Есть в ремонте (обходе)";
            }
            // An empty list means no condition is active.
            if (state == "") return "Норма"; 
            else return state;
        }

        protected override string GetInfo() => string.Empty;
    }
}
