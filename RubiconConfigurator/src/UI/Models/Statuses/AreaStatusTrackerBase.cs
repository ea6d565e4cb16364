/*
 * Turns an area's status into the three texts the tree shows for it: an icon file name, a hover
 * hint and an info suffix. It subclasses the generic status tracker for the area view model, and
 * each method reads the Status values the base tracker holds. GetImage returns one icon for the
 * single most urgent state. GetHint joins every active condition into one line. GetInfo adds
 * nothing for areas.
 */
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
        /// <summary>
        /// The area view model is only passed to the base tracker, and this class keeps no state of
        /// its own.
        /// </summary>
        public AreaStatusTrackerBase(AreaVM visualObject) : base(visualObject)               
        {}
        
        /// <summary>
        /// Priority order: extinguishing, then fire, then alarm, then trouble; the first match
        /// decides the icon.
        /// </summary>
        protected override string GetImage()
        {
            // The three active extinguishing states share the fire icon. For example, an area in
            // evacuation while its fire state is attention still shows AreaFire.png, because this
            // switch runs first. Any other extinguishing value falls through to the fire check.
            switch (Status.ExtinguichingState)
            {
                case EXTINGUISHINGSTATE.EVACUATION:
                case EXTINGUISHINGSTATE.END_OF_EXTINGUICHING:
                case EXTINGUISHINGSTATE.EXTINGUICHING:
                    return "AreaFire.png";
            }
            // A fire value other than attention or fire, such as NORM, falls through to the alarm
            // check.
            switch (Status.FireState)
            {
                case FireState.ATTENTION: return "AreaAttention.png";
                case FireState.FIRE: return "AreaFire.png";
            }
            // Alarm values outside these three cases fall through to the trouble check.
            switch (Status.AlarmState)
            {
                case AlarmState.BURGLARY:
                case AlarmState.ALARM:
                case AlarmState.SILENTALARM:
                    return "AreaAlarm.png";
            }
            // Any trouble value other than NORM gives the fault icon, so a faulty area never shows
            // the armed, not ready or bypass icons.
            switch (Status.TroubleState)
            {
                case TroubleState.NORM: 
                    // With no trouble, armed status comes before not ready, and not ready before
                    // bypass.
                    if (Status.AutomaticsOn || Status.AlarmEnabled) return "AreaArmed.png";
                    if (Status.NotReady) return "AreaNotReady.png";
                    if (Status.Bypass != BypassState.NOT) return "AreaBypass.png";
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
            // Parts are added in a fixed order, and each part after the first is preceded by ", ".
            string state = "";
            if (Status.ErrorStatus) return "Ошибка конфигурации (попробуйте записать область)";
            // AUTO_OFF adds nothing. An extinguishing value other than the three named ones adds
            // no text either.
            if (Status.ExtinguichingState != EXTINGUISHINGSTATE.AUTO_OFF)
            {
                // State is still empty here, so this check only keeps the pattern the same in
                // every block.
                if (state != "") state += ", ";
                if (Status.ExtinguichingState == EXTINGUISHINGSTATE.END_OF_EXTINGUICHING)
                {
                    state += "Пожаротушение закончено";
                }
                else if (Status.ExtinguichingState == EXTINGUISHINGSTATE.EVACUATION)
                {
                    state += "Идет эвакуация";
                }
                else if (Status.ExtinguichingState == EXTINGUISHINGSTATE.EXTINGUICHING)
                {
                    state += "Идет пожаротушение";
                }
            }
            // Any non-NORM fire value other than attention is reported as the second fire level.
            if (Status.FireState != FireState.NORM)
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
            // An alarm value outside the three named ones adds no text.
            if (Status.AlarmState != AlarmState.NORM)
            {
                if (state != "") state += ", ";
                if (Status.AlarmState == AlarmState.BURGLARY)
                {
                    state += "Проникновение";
                }
                else if (Status.AlarmState == AlarmState.ALARM)
                {
                    state += "Тревога";
                }
                else if (Status.AlarmState == AlarmState.SILENTALARM)
                {
                    state += "Тихая тревога";
                }
            }
            // Trouble kinds are not told apart here; every one of them gives the same phrase.
            if (Status.TroubleState != TroubleState.NORM)
            {
                if (state != "") state += ", ";
                state += "Есть неисправности";
            }
            // The remaining flags are checked one by one and can combine. For example,
            // AlarmEnabled together with NotReady gives "На охране, Не готова".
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
            if (Status.Bypass != BypassState.NOT)
            {
                if (state != "") state += ", ";
                state += "Есть в ремонте (обходе)";
            }
            // An empty list means no condition is active.
            if (state == "") return "Норма"; 
            else return state;
        }

        /// <summary>
        /// Areas have no info suffix, so this is always empty.
        /// </summary>
        protected override string GetInfo() => string.Empty;
    }
}
