/*
 * Turns an ExtendedStatus into a display color and a tooltip text, with one pair of methods for
 * single zones (TCO) and one for areas. Each color method walks a fixed priority list and returns
 * the color of the first condition that holds, so exactly one color comes out. Each hint method
 * instead collects every active condition and joins their texts with commas in its own fixed
 * order. When no condition is active, a hint method returns a normal-state text. A configuration
 * error ends all four methods before any other field is read.
 */
using RubiconConfigurator.UI.Helpers;
using SolsaRio.Data;
using SolsaRio.Extensions;
using static RequestStructs;

namespace RubiconConfigurator.UI.Helpers.Extentions
{
    static class LogEventExtentions
    {
        /// <summary>
        /// Priority runs error, bypass, fire, alarm, trouble, access point, on, armed, not ready.
        /// For example, a status with both FireState and Bypass set yields COLOR_BYPASS, because
        /// bypass is tested first. Wait has no color of its own here and ends in COLOR_DEFAULT.
        /// </summary>
        internal static ColorType GetTCOColorType(this ExtendedStatus status)
        {
            if (status.ErrorStatus)
                return ColorType.COLOR_FAULT;
            if (status.Bypass != BypassState.NONE)
                return ColorType.COLOR_BYPASS;
            if (status.FireState != FireState.NONE)
                return ColorType.COLOR_FIRE;
            if (status.AlarmState != AlarmState.NONE)
                return ColorType.COLOR_ALARM;
            // Trouble shares the fault color with ErrorStatus but wins only when no bypass, fire
            // or alarm is present.
            if (status.TroubleState != TroubleState.NO_TROUBLE)
                return ColorType.COLOR_FAULT;
            if (status.APState != AccessPointState.NONE)
                return ColorType.COLOR_TECH;
            if (status.OnOff)
                return ColorType.COLOR_ON;
            if (status.AlarmEnabled)
                return ColorType.COLOR_ARMED;
            if (status.NotReady)
                return ColorType.COLOR_NOT_READY;
            return ColorType.COLOR_DEFAULT;
        }

        /// <summary>
        /// Unlike the color method, this lists every active condition rather than one. Its order
        /// (fire, alarm, trouble, access point, bypass, on, armed, not ready, wait) differs from
        /// the color priority. For example, fire plus OnOff gives the fire text, a comma, then the
        /// switched-on text.
        /// </summary>
        internal static string GetTCOHint(this ExtendedStatus status)
        {
            string hint = string.Empty;
            // Returns the fixed configuration-error text alone and drops any other active state.
            if (status.ErrorStatus) return "Ошибка конфигурации (попробуйте записать область)";
            if (status.FireState != FireState.NONE)
            {
                // hint is still empty here, so this first separator check adds nothing. Each later
                // block repeats the same check so that any subset of conditions joins with single
                // commas.
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += status.FireState.GetString();
            }
            if (status.AlarmState != AlarmState.NONE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += status.AlarmState.GetString();
            }
            if (status.TroubleState != TroubleState.NO_TROUBLE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += status.TroubleState.GetString();
            }
            if (status.APState != AccessPointState.NONE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += status.APState.GetString();
            }
            if (status.Bypass != BypassState.NONE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += status.Bypass.GetString();
            }
            if (status.OnOff)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Включено";
            }
            if (status.AlarmEnabled)
            {
                if (hint != "")
                    hint += ", ";
                hint += "На охране"; 
            }
            if (status.NotReady)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Не готов";
            }
            if (status.Wait)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Ожидание старта";
            }

            // An empty hint means no condition matched, so the normal-state text is returned
            // instead of an empty tooltip.
            if (!string.IsNullOrEmpty(hint))
                return hint;
            return "Норма";
        }

        /// <summary>
        /// This is the area version of the hint. Extinguishing comes first, trouble and bypass are
        /// reported with generic texts rather than their detailed values, and the automatics and
        /// tamper flags are added.
        /// </summary>
        internal static string GetAreaHint(this ExtendedStatus status)
        {
            string hint = string.Empty;
            if (status.ErrorStatus) return "Ошибка конфигурации (попробуйте записать область)";
            if (status.ExtinguichingState != EXTINGUISHINGSTATE.NONE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += status.ExtinguichingState.GetString();
            }
            if (status.FireState != FireState.NONE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += status.FireState.GetString();
            }
            if (status.AlarmState != AlarmState.NONE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += status.AlarmState.GetString();
            }
            if (status.TroubleState != TroubleState.NO_TROUBLE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Есть неисправности";
            }
            if (status.AutomaticsOn)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Автоматика Включена";
            }
            if (status.AlarmEnabled)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "На охране";
            }
            if (status.Tampered)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Технологический сигнал";
            }           
            if (status.NotReady)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Не готова";
            }
            if (status.Wait)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Сброс (попытка восстановления)";
            }
            if (status.Bypass != BypassState.NONE)
            {
                if (!string.IsNullOrEmpty(hint))
                    hint += ", ";
                hint += "Есть в ремонте (обходе)";
            }

            if (!string.IsNullOrEmpty(hint)) return hint;
            return "Норма";
        }

        /// <summary>
        /// Areas rank extinguishing and fire together as the fire color, automatics and armed both
        /// as armed, not ready and wait both as not ready, and bypass last. So an area in bypass
        /// with any other active state shows that state's color, the reverse of the TCO ranking.
        /// </summary>
        internal static ColorType GetAreaColorType(this ExtendedStatus Status)
        {
            if (Status.ErrorStatus)
                return ColorType.COLOR_FAULT;
            if (Status.ExtinguichingState != EXTINGUISHINGSTATE.NONE)
                return ColorType.COLOR_FIRE;
            if (Status.FireState != FireState.NONE)
                return ColorType.COLOR_FIRE;
            if (Status.AlarmState != AlarmState.NONE)
                return ColorType.COLOR_ALARM;
            if (Status.TroubleState != TroubleState.NO_TROUBLE)
                return ColorType.COLOR_FAULT;
            if (Status.AutomaticsOn)
                return ColorType.COLOR_ARMED;
            if (Status.AlarmEnabled)
                return ColorType.COLOR_ARMED;
            if (Status.Tampered)
                return ColorType.COLOR_TECH;
            if (Status.NotReady)
                return ColorType.COLOR_NOT_READY;
            if (Status.Wait)
                return ColorType.COLOR_NOT_READY;
            if (Status.Bypass != BypassState.NONE)
                return ColorType.COLOR_BYPASS;          
            return ColorType.COLOR_DEFAULT;
        }
    }
}
