/*
 * Turns the status of a tree object into its icon, hover hint and info suffix, reading the Status
 * values held by the base tracker. The icon family depends on the type of the object's
 * configuration: an area link uses area-style icons with a Link suffix, a script link has only two
 * icons, and any other object uses the Tco icons. GetHint builds one comma-separated line from the
 * fire, alarm, trouble, access point and bypass values and from the on, armed, not ready and
 * waiting flags. GetInfo turns a set error code into a suffix in parentheses.
 */
using RubiconConfigurator.UI.Statuses;
using SolsaRio;
using SolsaRio.Configurations.Areas;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace RubiconConfigurator.UI.Models.Statuses
{
    /// <summary>
    /// Менеджер статусов, описывает возможные состояния и их представления
    /// </summary>
    internal class TcoStatusTrackerBase : StatusTrackerBase<TCOVM>
    {
        /// <summary>
        /// The view model is only passed to the base tracker, and this class keeps no state of its
        /// own.
        /// </summary>
        public TcoStatusTrackerBase(TCOVM visualObject) : base(visualObject)
        { }

        /// <summary>
        /// The icon set depends on the kind of linked configuration: area link, script link, or any
        /// other object.
        /// </summary>
        protected override string GetImage()
        {
            // The configuration type is checked on every call, so the icon family follows the
            // object's current configuration.
            if (RubiconObject.CFG is AreaLink)
            {
                // Same priority as for an area: extinguishing, fire, alarm, then trouble.
                switch (Status.ExtinguichingState)
                {
                    case EXTINGUISHINGSTATE.EVACUATION:
                    case EXTINGUISHINGSTATE.END_OF_EXTINGUICHING:
                    case EXTINGUISHINGSTATE.EXTINGUICHING:
                        return "AreaFireLink.png";
                }
                switch (Status.FireState)
                {
                    case FireState.ATTENTION: return "AreaAttentionLink.png";
                    case FireState.FIRE: return "AreaFireLink.png"; 
                }
                switch (Status.AlarmState)
                {
                    case AlarmState.BURGLARY:
                    case AlarmState.ALARM:
                    case AlarmState.SILENTALARM:
                        return "AreaAlarmLink.png";
                }
                switch (Status.TroubleState)
                {
                    // Same order as for a plain area. Armed or automatics come first, then not
                    // ready, then bypass; any trouble gives AreaFaultLink.png.
                    case TroubleState.NORM: 
                    if (Status.AutomaticsOn || Status.AlarmEnabled) return "AreaArmedLink.png";
                    if (Status.NotReady) return "AreaNotReadyLink.png";
                    if (Status.Bypass != BypassState.NOT) return "AreaBypassLink.png";
                    return "AreaDisarmedLink.png";
                    default: return "AreaFaultLink.png";
                }
            }
            else if (RubiconObject.CFG is ScriptLink)
            {
                // A script link reads only the on/off flag. Fire, alarm and trouble do not change
                // its icon.
                if (Status.OnOff) return "ScriptLinkStarted.png";
                return "ScriptLinkNorm.png";
            }
            else  // SU
            {
                // For other objects bypass comes first, so a bypassed object shows the bypass icon
                // even while it is in fire or alarm.
                if (Status.Bypass != BypassState.NOT) return "TcoBypass.png";
                // Fire is checked before attention. Both sit below bypass but above alarm.
                if (Status.FireState == FireState.FIRE) return "TcoFire.png";
                if (Status.FireState == FireState.ATTENTION) return "TcoAttention.png";
                switch (Status.AlarmState)
                {
                    case AlarmState.BURGLARY:
                    case AlarmState.ALARM:
                    case AlarmState.SILENTALARM:
                        return "TcoAlarm.png";
                }
                switch (Status.TroubleState)
                {
                    // With no trouble: not ready, then on, then the access point state, where
                    // blocked and released each have an icon.
                    case TroubleState.NORM:            
                        if (Status.NotReady) return "TcoNotReady.png";
                        if (Status.OnOff) return "TcoOn.png";
                        // Any access point value other than NORM and BLOCKED, not only DEBLOCKED,
                        // gets the released icon.
                        if (Status.APState != AccessPointState.NORM)
                            return Status.APState == AccessPointState.BLOCKED ? "TcoBlocked.png" : "TcoReleased.png";
                        return "TcoNorm.png";
                    default: 
                        // A lost connection has its own icon; every other trouble uses the fault
                        // icon.
                        return Status.TroubleState == TroubleState.LOSTCONNECTION ?  "TcoDisconnected.png" : "TcoFault.png";
                }
            } 
        }

        /// <summary>
        /// Lists every active condition separated by commas; a configuration error replaces the
        /// whole list.
        /// </summary>
        protected override string GetHint()
        {
            // Extinguishing state is not part of this hint, unlike the area hint. The parts come
            // in a fixed order, and each part after the first is preceded by ", ".
            string state = "";
            if (Status.ErrorStatus) return "Ошибка конфигурации (попробуйте записать область)";

            // Any non-NORM fire value other than attention gets the "Пожар 2" text.
            if (Status.FireState != FireState.NORM)
            {
                if (state != "") state += ", ";
                // Here the attention level reads only "Пожар", while the fire level reads "Пожар
                // 2".
                if (Status.FireState == FireState.ATTENTION)
                {
                    state += "Пожар";
                }
                else
                {
                    state += "Пожар 2";
                }
            }
            // Alarm values outside the three named ones add no text of their own.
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
            // Unlike the area hint, the three trouble kinds each have their own text here.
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
            // Only BLOCKED and DEBLOCKED have texts.
            if (Status.APState != AccessPointState.NORM)
            {
                if (state != "") state += ", ";
                if (Status.APState == AccessPointState.BLOCKED)
                {
                    state += "Заблокирована";
                }
                else if (Status.APState == AccessPointState.DEBLOCKED)
                {
                    state += "Разблокирована";
                }
            }
            // The three bypass modes are told apart by how long the bypass lasts, as their texts
            // show.
            if (Status.Bypass != BypassState.NOT)
            {
                if (state != "") state += ", ";
                if (Status.Bypass == BypassState.DISABLE)
                {
                    state += "В ремонте";
                }
                else if (Status.Bypass == BypassState.DISABLE_BY_ARM)
                {
                    state += "Обойден до снятия";
                }
                else if (Status.Bypass == BypassState.DISABLE_BY_RESTORE)
                {
                    state += "Обойден до восстановления";
                }
            }

            // The flags below are independent and can all appear together. For example, OnOff with
            // Wait gives "Включено, Ожидание старта".
            if (Status.OnOff)
            {
                if (state != "") state += ", ";
                state += "Включено";
            }
            if (Status.AlarmEnabled)
            {
                if (state != "") state += ", ";
                state += "На охране";
            }
            if (Status.NotReady)
            {
                if (state != "") state += ", ";
                state += "Не готов";
            }
            if (Status.Wait)
            {
                if (state != "") state += ", ";
                state += "Ожидание старта";
            }

            // An empty list means no condition is active.
            if (state == "") return "Норма"; 
            else return state;
        }

        /// <summary>
        /// The info starts with a space and wraps the error text in parentheses, as " (text)". When
        /// the error code is CODE_NOT_USED the result is empty.
        /// </summary>
        protected override string GetInfo()
        {
            return ErrorCode != ERRORCODE.CODE_NOT_USED ? " (" + ErrorCode.GetString() + ")" : string.Empty;
        }
    }
}
