/*
 * Turns a panel's ExtendedStatus into a display colour and a text hint, with one pair of methods
 * for TCO objects and one for areas. Each colour method returns at the first set flag, while each
 * hint method appends every set flag into one comma-separated Russian string. The methods share no
 * state and read only the struct passed in, so they can be called in any order.
 */
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Properties;
using SolsaRio.Configurations.Areas;
using SolsaRio.Extensions;
using System.Text;

namespace RubiconConfigurator.UI.Helpers.Extensions
{
    static class LogEventExtensions {
        /// <summary>
        /// The first matching check wins, so the order sets priority: configuration error, bypass,
        /// fire, alarm, trouble, technical, on, armed, not ready, then default.
        /// </summary>
        internal static ColorType GetTCOColorType(this RequestStructs.ExtendedStatus status) {
            // A configuration error gets the same COLOR_FAULT as a trouble state (checked further
            // down), so only the hint tells the two apart.
            if (status.ErrorStatus) return ColorType.COLOR_FAULT;
            // Bypass outranks fire and alarm here. For example, Bypass = 1 with FireState = 2
            // gives COLOR_BYPASS.
            if (status.Bypass != 0) return ColorType.COLOR_BYPASS;
            if (status.FireState != 0) return ColorType.COLOR_FIRE;
            if (status.AlarmState != 0) return ColorType.COLOR_ALARM;
            if (status.TroubleState != 0) return ColorType.COLOR_FAULT;
            if (status.APState != 0) return ColorType.COLOR_TECH;
            // OnOff is checked before AlarmEnabled, so an object that is both on and armed shows
            // COLOR_ON.
            if (status.OnOff) return ColorType.COLOR_ON;
            if (status.AlarmEnabled) return ColorType.COLOR_ARMED;
            // Wait is not tested here. A status with only Wait set is coloured COLOR_DEFAULT even
            // though its hint reads "Ожидание старта".
            return status.NotReady ? ColorType.COLOR_NOT_READY : ColorType.COLOR_DEFAULT;
        }

        /// <summary>
        /// Joins every active state, separated by commas. A configuration error returns only the
        /// error text, and "Норма" is returned when no state is set.
        /// </summary>
        internal static string GetTCOHint(this RequestStructs.ExtendedStatus status) {
            // Status is built by appending and is never null; it starts empty and only grows.
            string Status = string.Empty;
            if (status.ErrorStatus) {
                // Returns at once, so any other flags set alongside the error are left out of the
                // hint.
                return "Ошибка конфигурации (попробуйте записать область)";
            }
            if (status.FireState != 0) {
                // A separator is added only after a prior entry, so the result has no leading
                // comma. For example, fire plus OnOff gives "<fire text>, Включено".
                if (!string.IsNullOrEmpty(Status))
                    Status += ", ";
                Status += status.FireState.GetString();
            }
            if (status.AlarmState != 0) {
                if (!string.IsNullOrEmpty(Status))
                    Status += ", ";
                Status += status.AlarmState.GetString();
            }
            if (status.TroubleState != 0) {
                if (!string.IsNullOrEmpty(Status))
                    Status += ", ";
                Status += status.TroubleState.GetString();
            }
            if (status.APState != 0) {
                if (!string.IsNullOrEmpty(Status))
                    Status += ", ";
                Status += status.APState.GetString();
            }
            // Bypass is appended after the technical state here, although it ranks second for
            // colour.
            if (status.Bypass != 0) {
                if (!string.IsNullOrEmpty(Status))
                    Status += ", ";
                Status += status.Bypass.GetString();
            }
            if (status.OnOff) {
                if (!string.IsNullOrEmpty(Status))
                    Status += ", ";
                Status += "Включено";
            }
            if (status.AlarmEnabled) {
                // Comparing with "" works like the IsNullOrEmpty checks elsewhere because Status
                // is never null.
                if (Status != "")
                    Status += ", ";
                Status += "На охране";
            }
            if (status.NotReady) {
                if (!string.IsNullOrEmpty(Status))
                    Status += ", ";
                Status += "Не готов";
            }
            if (status.Wait) {
                if (!string.IsNullOrEmpty(Status))
                    Status += ", ";
                Status += "Ожидание старта";
            }
            // "Норма" is returned only when no flag added any text.
            return string.IsNullOrEmpty(Status) ? "Норма" : Status;
        }

        /// <summary>
        /// Same joining rule as GetTCOHint, but with area-specific states and a fixed order. The
        /// order here does not match the colour priority in GetAreaColorType.
        /// </summary>
        internal static string GetAreaHint(this RequestStructs.ExtendedStatus status) {
            string areaStatus = string.Empty;
            if (status.ErrorStatus) {
                return "Ошибка конфигурации (попробуйте записать область)";
            }
            // Extinguishing comes first in the area hint, ahead of fire.
            if (status.ExtinguichingState != 0) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                areaStatus += status.ExtinguichingState.GetString();
            }
            if (status.FireState != 0) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                areaStatus += status.FireState.GetString();
            }
            if (status.AlarmState != 0) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                areaStatus += status.AlarmState.GetString();
            }
            if (status.TroubleState != 0) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                // Trouble adds a fixed phrase here rather than the enum's own text as in
                // GetTCOHint, so the specific trouble kind is not shown.
                areaStatus += "Есть неисправности" ;
            }
            if (status.AutomaticsOn) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                areaStatus += "Автоматика Включена";
            }
            if (status.AlarmEnabled) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                areaStatus += "На охране";
            }
            if (status.Tampered) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                areaStatus += ("Технологический сигнал");
            }
            if (status.NotReady) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                areaStatus += ("Не готова");
            }
            if (status.Wait) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                areaStatus += ("Сброс (попытка восстановления)");
            }
            if (status.Bypass != 0) {
                if (!string.IsNullOrEmpty(areaStatus))
                    areaStatus += ", ";
                // Bypass also adds a fixed phrase, whatever its non-zero value.
                areaStatus += "Есть в ремонте (обходе)";
            }
            return string.IsNullOrEmpty(areaStatus) ? "Норма" : areaStatus;
        }

        /// <summary>
        /// Priority for areas is error, extinguishing, fire, alarm, trouble, automatics or armed,
        /// tampered, not ready or wait, bypass. Here bypass comes last, unlike in the device
        /// colour.
        /// </summary>
        internal static ColorType GetAreaColorType(this RequestStructs.ExtendedStatus Status) {
            if (Status.ErrorStatus) return ColorType.COLOR_FAULT;
            // Extinguishing and fire share COLOR_FIRE, so the colour alone does not tell them
            // apart.
            if (Status.ExtinguichingState != 0) return ColorType.COLOR_FIRE;
            if (Status.FireState != 0) {
                return ColorType.COLOR_FIRE;
            }
            if (Status.AlarmState != 0) return ColorType.COLOR_ALARM;
            if (Status.TroubleState != 0) return ColorType.COLOR_FAULT;
            // Automatics and armed share COLOR_ARMED.
            if (Status.AutomaticsOn) return ColorType.COLOR_ARMED;
            if (Status.AlarmEnabled) return ColorType.COLOR_ARMED;
            // Tampered maps to COLOR_TECH. Its hint text is "Технологический сигнал".
            if (Status.Tampered) return ColorType.COLOR_TECH;
            if (Status.NotReady) return ColorType.COLOR_NOT_READY;
            // Wait shares COLOR_NOT_READY with NotReady, unlike GetTCOColorType, which ignores
            // Wait.
            if (Status.Wait) return ColorType.COLOR_NOT_READY;
            // Bypass colours an area only when no other flag is set. For example, Bypass = 1 with
            // NotReady gives COLOR_NOT_READY.
            return Status.Bypass != 0 ? ColorType.COLOR_BYPASS : ColorType.COLOR_DEFAULT;
        }
    }
}
