/*
 * Converts device and configuration codes into Russian display texts, and turns configuration
 * objects into file objects that implement IFilepackable. Each GetString overload is a switch over
 * one enum, and each has its own fallback for values it does not list: a hex or decimal code, the
 * enum name, an empty string, a fixed text or null. Callers must know which fallback their
 * overload uses. GetStuffedFilePacks builds the ordered file list for a whole panel configuration.
 * It passes collections to GetFilePacks, which calls GetFilePack for each object, and it picks
 * optional files by panel version. DoubleObject copies a network device through its raw data
 * buffer, GetSize gives the size of each address unit type, and no method keeps state between
 * calls.
 */
using SolsaRio.Configurations.AddressWires;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Configurations.Periphery;
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;
using SolsaRio.Interfaces;
using SolsaRio.Properties;
using RunModule.Protocol;
using System;
using System.Collections.Generic;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.UDP;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.SMS;
using SolsaRio.Configurations.Users;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.RkLadoga;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Configurations.Devices.IPDevices;

namespace SolsaRio.Extensions
{
    /// <summary>
    /// Holds only static extension methods. The compiler picks an overload by the static type of
    /// the receiver, so GetString on a value typed as a given enum always uses that enum's switch.
    /// GetFile and GetFilePack still branch on the runtime class inside their own switches.
    /// </summary>
    public static class Extensions
    {

        /// <summary>
        /// Получить строку в виде версии
        /// </summary>
        /// <param name="version">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this PPKType version)
        {
            // Each named panel version maps to a fixed short name. The fallback reads the value as
            // int, so any value not listed in the switch shows its full number instead of a name.
            switch (version)
            {
                // Unknown is shown the same as the plain PPK; only values outside the enum get the
                // hex fallback, e.g. a value of 26 gives "[0x1a]".
                case PPKType.Unknown:
                // Unknown and PPK share this text, so the returned string alone cannot tell a
                // panel of undetermined version from a plain PPK.
                case PPKType.PPK:
                    return "ППК";
                case PPKType.PPK_M:
                    return "ППК-М";
                case PPKType.PPK_E:
                    return "ППК-E";
                case PPKType.PPK_E_9:
                    return "ППК-Р";
                case PPKType.PPK_T:
                    return "ППК-Т";
                case PPKType.ZDV:
                    return "ЗДВ";
                default:
                    return "Неизвестная версия [0x" + ((int)version).ToString("x") + "]";
            }
        }
        /// <summary>
        /// получить строку из ReturnCodes
        /// </summary>
        /// <param name="rc">Основной объект</param>
        /// <returns>Строка</returns>
        internal static string GetString(this ReturnCodes rc)
        {
            // Most return codes map to a fixed message. This overload is internal, unlike the
            // other GetString overloads, so only code in this assembly can turn a ReturnCodes
            // value into text.
            switch (rc)
            {
                // OK maps to an empty string, so callers can treat an empty result as "no error".
                // Unmapped codes show their numeric value in decimal.
                case ReturnCodes.OK:
                    return "";
                case ReturnCodes.USERNOTFOUND:
                    return "Пользователь не найден";
                case ReturnCodes.ERROROBJECTTYPE:
                    return "Ошибка типа объекта";
                case ReturnCodes.UNKNOWCOMMAND:
                    return "Неизвестная команда";
                case ReturnCodes.ENDOFOBJECTLIST:
                    return "Конец списка объектов";
                case ReturnCodes.NONEWPROTOCOLRECORDS:
                    return "Нет новых записей журнала событий";
                case ReturnCodes.FILENOTFOUND:
                    return "Файл не найден";
                case ReturnCodes.FILEWRITEERROR:
                    return "Ошибка записи файла";
                case ReturnCodes.EOF:
                    return "Превышен размер файла";
                case ReturnCodes.NEEDRESET:
                    return "Нужна перезагрузка прибора";
                case ReturnCodes.NO_RIGHTS:
                    return "Недостаточно прав на управление";
                case ReturnCodes.COMMAND_IN_PROGRESS:
                    return "Команда в режиме обработки";
                case ReturnCodes.ERROR:
                    return "Ошибка выполнения команды";
                case ReturnCodes.NO_CONNECTION:
                    return "Связь с СУ отсутствует";
                case ReturnCodes.CONFIG_ERROR:
                    return "Ошибка не соответсия конфигурации";
                case ReturnCodes.TYPE_ERROR:
                    return "Ошибка типа устройства";
                case ReturnCodes.NEED_LOGIN:
                    return "ППК требует логиниться паролем администратора";
                default:
                    // The fallback reads the code as ushort and prints it in decimal, not hex. For
                    // example, an unlisted value 300 gives the not-found text ending in "[300]".
                    // The PPKType and ERRORCODE fallbacks print hex instead.
                    return "Код не найден [" + ((ushort)rc).ToString() + "]";
            }
        }
        /// <summary>
        /// получить строку из NetDevType
        /// </summary>
        /// <param name="type">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this NetDevType type)
        {
            // A new device type gets a text only once a case is added here. DoubleObject, GetFile
            // and GetFilePack keep their own separate lists, so each must also be extended before
            // the type can be duplicated or packed. PC and PPK have texts here but no case in
            // DoubleObject.
            switch (type)
            {
                case NetDevType.PPK:
                    return "ППК";
                case NetDevType.SKASH:
                    return "СКАШ";
                case NetDevType.BIS:
                    return "БИС-P";
                case NetDevType.BIS_01:
                    return "БИС-01";
                case NetDevType.KA2:
                    return "КА2";
                case NetDevType.KD2:
                    return "КД2";
                case NetDevType.SKIU01:
                    return "СКИУ-01";
                case NetDevType.SKIU02:
                    return "СКИУ-02";
                case NetDevType.SKIU06:
                    return "СКИУ-06";
                case NetDevType.PPD01:
                    return "ППД-01";
                case NetDevType.PUO3:
                    return "ПУО-03";
                case NetDevType.PUO3R:
                    return "ПУО-03р";
                case NetDevType.SKSHS01:
                    return "СКШС-01";
                case NetDevType.SKSHS02:
                    return "СКШС-02";
                case NetDevType.SKSHS04:
                    return "СКШС-04";
                case NetDevType.SKSHS16:
                    return "СКШС-16";
                case NetDevType.TI:
                    return "ТИ";
                case NetDevType.RK:
                    return "КР-Ладога";
                case NetDevType.PPO01:
                    return "ППО-01";
                case NetDevType.SKUP:
                    return "СКУП-01";
                case NetDevType.IBP12:
                    return "ИБП";
                case NetDevType.PC:
                    return "ПК";
                default:
                    // The fallback reads the type as byte and prints it in decimal inside square
                    // brackets. For example, an unlisted 200 gives "[Неизветный тип
                    // устройства:200]".
                    return "[Неизветный тип устройства:" + ((byte)type).ToString() + "]";
            }
        }
        /// <summary>
        /// получить строку из TCUsecase
        /// </summary>
        /// <param name="useCase">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this TCUsecase useCase)
        {
            // Matching is exact, so a value that is a mix of several use cases does not list its
            // parts. It falls to the default branch and shows as an unknown configuration with its
            // hex code.
            switch (useCase)
            {
                case TCUsecase.FAILURE_OUTPUT: return "Выход \"Неисправность\"";
                case TCUsecase.FIRE: return "Пожарный извещатель";
                case TCUsecase.MANUAL_FIRE: return "Ручной пожарный извещатель";
                case TCUsecase.FIRE1_OUTPUT: return "Выход \"Пожар 1 (Внимание)\"";
                case TCUsecase.FIRE2_OUTPUT: return "Выход \"Пожар 2 (Пожар)\"";
                case TCUsecase.ALARM_INPUT: return "Вход \"Тревожный\"";
                case TCUsecase.BUTTON_ARM: return "Кнопка \"Взять/Снять\"";
                // BUTTON_DISARM is still mapped, with a text marking it as outdated, so values of
                // it still display by name rather than through the hex fallback.
                case TCUsecase.BUTTON_DISARM: return "Кнопка снять с охраны (устар.)";
                case TCUsecase.ALARM_OUTPUT: return "Выход \"Тревога\"";
                case TCUsecase.UNIVERSAL_OUTPUT: return "Выход \"Универсальный\"";
                case TCUsecase.FAILURE_INPUT: return "Вход \"Неисправность\"";
                case TCUsecase.ANNUNCIATOR: return "Сигнализатор (Импульсный выход)";
                case TCUsecase.READER: return "УСК (Считыватель)";
                case TCUsecase.AREA_LINK: return "Ссылка на область";
                case TCUsecase.ACCESS_POINT: return "УСК ТД (Точка доступа)";
                case TCUsecase.DIRECTION: return "Направление";
                case TCUsecase.EVACUATION_OUTPUT: return "Выход \"Эвакуация\" (АСПТ)";
                case TCUsecase.LAUNCH_CANCELED_INPUT: return "Вход \"Отмена пуска/Дверь\" (АСПТ)";
                case TCUsecase.EXTINGUISH_OUTPUT: return "Выход \"Пуск АУПТ\" (АСПТ)";
                case TCUsecase.REMOTE_CONTROL_INPUT: return "Вход \"Дистанционный пуск\" (АСПТ)";
                case TCUsecase.LAUNCH_ENDS_INPUT: return "Вход \"Пуск прошел\" (АСПТ)";
                case TCUsecase.DUTY_CONTROL_INPUT: return "Вход \"Контроль наряда\"";
                case TCUsecase.TECHNO_INPUT: return "Вход \"Технологический\"";
                case TCUsecase.RESET_INPUT: return "Вход \"Сброс/откл. звука\"";
                case TCUsecase.ARM_OUTPUT: return "Выход \"На охране\"";
                // Zero is not a named member, so it is matched as the literal 0 and means every
                // use case.
                case 0: return "Все";
                // The fallback prints the value read as byte in lowercase hex without padding. For
                // example, an unlisted 0x40 gives "[Неизвестная конфигурация (0x40)]".
                default: return "[Неизвестная конфигурация (" + "0x" + ((byte)useCase).ToString("x") + ")]";
            }
        }


        /// <summary>
        /// получить строку из AUType
        /// </summary>
        /// <param name="addr">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetStringFull(this AUType addr)
        {
            // The four ISM types get a short full name here; every other type falls back to
            // GetString, so adding a type to GetString is enough for both methods.
            switch (addr)
            {
                // The full text for ISM4 differs from what GetString gives for ISM4. A2ISM2
                // returns the same text from both methods, so callers that switch between the two
                // methods see a change only for ISM1, ISM2 and ISM4.
                case AUType.ISM1:
                    return "ИСМ1";
                case AUType.ISM2:
                    return "ИСМ2";
                case AUType.ISM4:
                    return "ИСМ4";
                case AUType.A2ISM2:
                    return "ИСМ22";
                default:
                    // For example, MKZ is not listed above, so GetStringFull(MKZ) returns
                    // GetString(MKZ), which is the text МКЗ.
                    return addr.GetString();
            }
        }
        /// <summary>
        /// получить строку из AUType
        /// </summary>
        /// <param name="addr">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this AUType addr)
        {
            // Each address unit type has a fixed short name. Unlike most overloads here, the
            // fallback carries no number, so every unlisted type gives the same text and two
            // unknown types cannot be told apart from the string.
            switch (addr)
            {
                case AUType.MKZ: return "МКЗ";
                case AUType.ADPI: return "А2ДПИм";
                case AUType.A2DPI: return "А*ДПИ";
                case AUType.AOPI: return "АОПИ";
                case AUType.AVI: return "АВИ";
                case AUType.A2RPI: return "ИР";
                case AUType.ARMINI: return "АРмини";
                case AUType.ISM4: return "ИСМ220 исп.4";
                case AUType.ISM1: return "ИСМ22 исп.1";
                case AUType.ISM2: return "ИСМ22 исп.2";
                case AUType.AR5: return "АР5";
                case AUType.IRS: return "ИРС";
                case AUType.OSZ: return "ОСЗ";
                case AUType.MPT: return "МПТ";
                case AUType.ISM220: return "ИСМ220";
                case AUType.AMK: return "АМК";
                case AUType.ATI: return "АТИ";
                case AUType.AR1: return "АР1";
                case AUType.A2ISM2: return "ИСМ22";
                case AUType.ISM5: return "ИСМ5";
                default:
                    return "Неизвестный тип устройства";
            }
        }
        /// <summary>
        /// получить строку из CMDCODE
        /// </summary>
        /// <param name="code">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this CMDCODE code)
        {
            // Commands, script operators and conditions, indicator codes, access control events
            // and log events all share this enum, and each maps to one fixed text. CMDCODE_TEST
            // and CMDCODE_TEST_DETECTORS_ON give the same text, as do EVCODE_TEST_OFF and
            // CMDCODE_TEST_DETECTORS_OFF, so the text alone does not identify those codes.
            switch (code)
            {
                case CMDCODE.CMDCODE_ARM: return "Взятие области под охрану";
                case CMDCODE.CMDCODE_DISARM: return "Снятие области с охраны";
                case CMDCODE.EVCODE_INSTANT_ARM: return "Взятие области без задержки";
                case CMDCODE.CMDCODE_ARM_FAULT: return "Взятие области под охрану неудачно";
                case CMDCODE.CMDCODE_START_ARM_DELAY: return "Запущена задержка взятия области под охрану";
                case CMDCODE.EVCODE_ARM_WITH_DISARM_BYPASS: return "Взятие с обходом до снятия";
                case CMDCODE.EVCODE_INSTANT_ARM_WITH_DISARM_BYPASS: return "Взятие с обходом до снятия, без задержки";
                case CMDCODE.EVCODE_ARM_WITH_RECOVER_BYPASS: return "Взятие с обходом до восстановления";
                case CMDCODE.EVCODE_INSTANT_ARM_WITH_RECOVER_BYPASS: return "Взятие с обходом до восстановления, без задержки";
                case CMDCODE.EVCODE_ARM_WITH_REPAIR: return "Взятие с постановкой в ремонт";
                case CMDCODE.EVCODE_INSTANT_ARM_WITH_REPAIR: return "Взятие с постановкой в ремонт, без задержки";
                case CMDCODE.CMDCODE_DISABLE_ALL_NONNORM: return "Обойти все узлы \'не в норме\'";
                case CMDCODE.CMDCODE_ENABLE_ALL_DISABLED: return "На дежурство всех обойденных";
                // Operator and condition texts start with the symbol in brackets, e.g.
                // SCRIPTCODE_OPERATOR_PLUS gives "(+) Сложить". The single-character comparisons
                // are padded with a space, as in "(> )", so every bracketed symbol has the same
                // width in a list.
                case CMDCODE.SCRIPTCODE_GOTO: return "Переход к метке";
                case CMDCODE.SCRIPTCODE_PAUSE: return "Пауза";
                case CMDCODE.SCRIPTCODE_END: return "Выйти и вернуть";
                case CMDCODE.SCRIPTCODE_NOP: return "Нет действия";
                case CMDCODE.SCRIPTCODE_OPERATOR_SET: return "(=) Установить значение";
                case CMDCODE.SCRIPTCODE_OPERATOR_PLUS: return "(+) Сложить";
                case CMDCODE.SCRIPTCODE_OPERATOR_MINUS: return "(-) Вычесть";
                case CMDCODE.SCRIPTCODE_OPERATOR_DIVIDE: return "(/) Разделить";
                case CMDCODE.SCRIPTCODE_OPERATOR_MULTIPLY: return "(*) Умножить";
                case CMDCODE.SCRIPTCODE_CONDITION_EQUAL: return "(==) Равно";
                case CMDCODE.SCRIPTCODE_CONDITION_NOT_EQUAL: return "(!=) Не равно";
                case CMDCODE.SCRIPTCODE_CONDITION_MORE: return "(> ) Больше";
                case CMDCODE.SCRIPTCODE_CONDITION_MORE_OR_EQUAL: return "(>=) Больше или равно";
                case CMDCODE.SCRIPTCODE_CONDITION_LESS: return "(< ) Меньше";
                case CMDCODE.SCRIPTCODE_CONDITION_LESS_OR_EQUAL: return "(<=) Меньше или равно";
                case CMDCODE.CMDCODE_TURN_ON: return "Включить";
                case CMDCODE.CMDCODE_TURN_OFF: return "Выключить";
                case CMDCODE.CMDCODE_DISABLE: return "В ремонт";
                case CMDCODE.CMDCODE_ENABLE: return "На дежурство";
                case CMDCODE.LEDCODE_ATTENTION: return "Индикация \'Пожар 1\'";
                case CMDCODE.LEDCODE_FIRE: return "Индикация \'Пожар 2\'";
                case CMDCODE.LEDCODE_ALARM: return "Индикация \'Тревога\'";
                case CMDCODE.LEDCODE_ARM_DELAY: return "Индикация \'Задержка взятия\'";
                case CMDCODE.LEDCODE_NORM: return "Индикация \'Норма\'";
                case CMDCODE.LEDCODE_ALARM_DELAY: return "Индикация \'Задержка тревоги\'";
                case CMDCODE.LEDCODE_FAULT: return "Индикация \'Неисправность\'";
                case CMDCODE.LEDCODE_NOT_READY: return "Индикация \'Не готов\'";
                case CMDCODE.LEDCODE_ARMED: return "Индикация \'На охране\'";
                case CMDCODE.LEDCODE_EVACUATION: return "Индикация \'Эвакуация при пожаротушении\'";
                case CMDCODE.LEDCODE_START: return "Индикация \'Пуск пожаротушения\'";
                case CMDCODE.LEDCODE_ACCOMPLISHED: return "Индикация \'Пуск прошел\'";
                case CMDCODE.FIRECODE_MANUAL_EXTINGUICHING: return "Ручной запуск пожаротушения";
                case CMDCODE.FIRECODE_STOP_EXTINGUICHING: return "Отмена пуска пожаротушения";
                case CMDCODE.FIRECODE_FALSESTART_EXTINGUISHING: return "Ложное срабатывание установки пожаротушения";
                case CMDCODE.EVCODE_TECH_SIGNAL_ON: return "Включить технологичексие выходы";
                case CMDCODE.EVCODE_TECH_SIGNAL_OFF: return "Выключить технологичексие выходы";
                case CMDCODE.CMDCODE_ON_SIRENS: return "Включить звуковое оповещение";
                case CMDCODE.CMDCODE_OFF_SIRENS: return "Отключить звуковое оповещение";
                case CMDCODE.FIND_ON: return "Включить световую индикацию";
                case CMDCODE.FIND_OFF: return "Отключить световую индикацию";
                case CMDCODE.CMDCODE_TEST: return "Включить режим тестирования";
                case CMDCODE.EVCODE_TEST_OFF: return "Выключить режим тестирования";
                case CMDCODE.EVCODE_TRYAUTORESTORE: return "Попытка автовосстановления";
                case CMDCODE.CMDCODE_FILE_REWRITED: return "Файл записан";
                case CMDCODE.CMDCODE_FILE_DELETED: return "Файл удален";
                case CMDCODE.CMDCODE_TEST_DETECTORS_ON: return "Включить режим тестирования";
                case CMDCODE.CMDCODE_TEST_DETECTORS_OFF: return "Выключить режим тестирования";
                case CMDCODE.CMDCODE_ADD_GROUP: return "Добавлена область";
                case CMDCODE.CMDCODE_CHANGE_GROUP: return "Записана область";
                case CMDCODE.CMDCODE_LOGIN_USER: return "Авторизация";
                case CMDCODE.CMDCODE_INVALID_PASSWORD: return "Отказ авторизации";
                case CMDCODE.CMDCODE_DELETE_GROUP: return "Удалена область";
                case CMDCODE.CMDCODE_DEVICE_ADDED: return "Добавлено СУ";
                case CMDCODE.CMDCODE_DEVICE_DELETED: return "Удалено СУ";
                case CMDCODE.CMDCODE_DATETIME_SETUPPED: return "Изменена дата и время";
                case CMDCODE.CMDCODE_SYSTEM_ERROR: return "Системная ошибка";
                case CMDCODE.CMDCODE_NEW_USER_ADDED: return "Добавлен пользователь";
                case CMDCODE.CMDCODE_DELETE_USER: return "Удален пользователь";
                case CMDCODE.CMDCODE_CHANGED_ACCESS_LEVEL: return "Изменен уровень доступа";
                case CMDCODE.CMDCODE_USER_CHANGED: return "Изменен пользователь";
                case CMDCODE.CMDCODE_FACTORY_RESET: return "Сброс в заводские установки";
                case CMDCODE.CMDCODE_CONFIGURATION_LOAD: return "Загружена конфигурация";
                case CMDCODE.CMDCODE_CONFIGURATION_SAVE: return "Сохранена конфигурация";
                case CMDCODE.AC_CODES: return "Считан идентификатор";
                case CMDCODE.ACCODE_PIN_READ: return "Набран Пин-код";
                case CMDCODE.ACCODE_IBUTTON_READ: return "Считан iButton";
                case CMDCODE.ACCODE_WIEGAND26_READ: return "Считан Wiegand26";
                case CMDCODE.ACCODE_WIEGAND44_READ: return "Считан Wiegand44";
                case CMDCODE.ACCODE_ALEVEL_ADDED: return "Добавлен УД";
                case CMDCODE.ACCODE_ALEVEL_DELETED: return "Удален УД";
                case CMDCODE.ACCODE_ALEVEL_CHANGED: return "Записан УД";
                case CMDCODE.ACCODE_TZONE_ADDED: return "Добавлен ВГ";
                case CMDCODE.ACCODE_TZONE_DELETED: return "Удален ВГ";
                case CMDCODE.ACCODE_TZONE_CHANGED: return "Записан ВГ";
                case CMDCODE.ACCODE_CALENDAR_CHANGED: return "Записан Календарь";
                case CMDCODE.ACCODE_NORM: return "Режим ТД - норма";
                case CMDCODE.ACCODE_ACCESS_PASSED: return "Проход совершен";
                case CMDCODE.ACCODE_ACCESS_ALLOWED: return "Проход разрешен";
                case CMDCODE.ACCODE_ACCESS_DENY: return "Доступ запрещен";
                case CMDCODE.ACCODE_ACCESS_PASSED_BY_BUTTON: return "Совершен проход по кнопке";
                case CMDCODE.CMDCODE_RESET: return "Сброс";
                case CMDCODE.ACCODE_OPEN_DOOR: return "Открыть дверь";
                case CMDCODE.ACCODE_BLOCK: return "Заблокировать ТД";
                case CMDCODE.ACCODE_RELEASE: return "Разблокировать ТД";
                case CMDCODE.ACCODE_OK: return "Просигнализировать ОК";
                case CMDCODE.ACCODE_WRONG: return "Просигнализировать Отказ";
                case CMDCODE.ACCODE_ENTER_REQUEST: return "Запрос прохода";
                case CMDCODE.ACCODE_GUARD_ARRIVAL: return "Наряд прибыл";
                case CMDCODE.SCRIPT_CODES: return "Скрипт остановлен";
                case CMDCODE.SCRIPTCODE_STARTED: return "Скрипт запущен";
                case CMDCODE.SCRIPTCODE_RESTARTED: return "Скрипт перезапущен";
                case CMDCODE.SET_PASS: return "Назначен пропуск";
                case CMDCODE.SET_PASS_RULES: return "Установлены правила прохода";
                case CMDCODE.RESET_PASS_RULES: return "Сброшены правила прохода";
                case CMDCODE.SetSimTimer: return "Установить таймер симуляции";
                case CMDCODE.SetScriptTimer: return "Установить таймер скрипта";
                case CMDCODE.ExecuteScript: return "Выполнить скрипт";
                // Unknown command codes are shown in hex without leading zeros, e.g. 0x1f rather
                // than 0x001f.
                default: return string.Format("Неизвестное событие [0x{0}]", ((ushort)code).ToString("x"));
            }
        }
        /// <summary>
        /// получить строку из ERRORCODE
        /// </summary>
        /// <param name="errorCode">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this ERRORCODE errorCode)
        {
            // Error codes map to fault or event texts. CODE_FIRE and CODE_TEST_FIRE both return
            // the same fire text, so a caller that needs to tell a test fire from a real one must
            // compare the code, not the string.
            switch (errorCode)
            {
                case ERRORCODE.CODE_NOT_USED: return "Код не используется";
                case ERRORCODE.CODE_WIRE_CIRCUITING: return "Короткое замыкание на шлейфе";
                case ERRORCODE.CODE_WIRE_BREACKAGE: return "Разрыв шлейфа";
                case ERRORCODE.CODE_UNRECOGNIZABLE: return "Невозможно определить";
                case ERRORCODE.CODE_NO_CONNECTION: return "Нет связи";
                case ERRORCODE.CODE_TAMPER: return "Вскрытие корпуса";
                case ERRORCODE.CODE_INSENSE: return "Потеря чувствительности";
                case ERRORCODE.CODE_DUST: return "Запыленность";
                case ERRORCODE.CODE_FIRE: return "Пожар";
                case ERRORCODE.CODE_ERROR: return "Неизвестная ошибка";
                case ERRORCODE.CODE_CONFIGURATION: return "Ошибка конфигурации";
                case ERRORCODE.CODE_DOUBLE_ADDRESS_DETECT: return "Дублирование адреса";
                case ERRORCODE.CODE_LOW_SENSE: return "Понижена чувствительность";
                case ERRORCODE.CODE_OPEN: return "Разомкнуто";
                case ERRORCODE.CODE_CLOSE: return "Замкнуто";
                case ERRORCODE.CODE_TEST_FAILURE: return "Тест не пройден";
                case ERRORCODE.CODE_ALARM: return "Тревога";
                case ERRORCODE.CODE_TEST_FIRE: return "Пожар";
                case ERRORCODE.CODE_NOISE: return "Зашумленность";
                case ERRORCODE.CODE_HARDWARE_FAULT: return "Аппаратный сбой";
                case ERRORCODE.CODE_WAIT_START: return "Ожидание старта устройства";
                case ERRORCODE.CODE_DEVICE_SUBSTITUTION: return "Подмена устройства";
                case ERRORCODE.CODE_DOOR_HOLDING: return "Удержание двери";
                case ERRORCODE.CODE_DOOR_BREAK: return "Взлом двери";
                case ERRORCODE.CODE_NOISE_IN_THE_ROOM: return "Шум в помещении";
                case ERRORCODE.CODE_BROKEN_GLASS: return "Разбито стекло";
                case ERRORCODE.CODE_IMITATION_FIXED: return "Зафиксирована сработка имитатора";
                case ERRORCODE.CODE_BLOCKED: return "Заблокировано";
                case ERRORCODE.CODE_RELEASED: return "Разблокировано";
                case ERRORCODE.CODE_DOOR_CLOSED: return "Дверь закрыта";
                case ERRORCODE.CODE_DOOR_OPENED: return "Дверь открыта";
                case ERRORCODE.CODE_NOT_CALIBRATED: return "Не калиброван";
                case ERRORCODE.CODE_ND_NO_CONNECTION: return "Нет связи с СУ";
                case ERRORCODE.CODE_WIRE_BREAK_BY_PLUS: return "Обрыв по плюсовому проводу";
                case ERRORCODE.CODE_WIRE_BREAK_BY_MINUS: return "Обрыв по минусовому проводу";
                case ERRORCODE.CODE_WAS_RESTART: return "Была перезагрузка";
                case ERRORCODE.CODE_FIRE_DIFF: return "Пожар по скорости роста температуры";
                case ERRORCODE.CODE_FIRE_MAX: return "Пожар по максимальному значению температуры";
                case ERRORCODE.CODE_NO_220: return "Нет 220 вольт";
                case ERRORCODE.CODE_SYSTEM_START: return "Произошел старт системы";
                case ERRORCODE.CODE_TIME_CHANGE: return "Время изменено пользователем";
                case ERRORCODE.CODE_TIME_FAULT: return "Произошел сбой времени";
                case ERRORCODE.CODE_TEST_LOG: return "Тестовое событие лога";
                case ERRORCODE.CODE_LOW_VOLTAGE: return "Напряжение ниже нормы";
                case ERRORCODE.CODE_HIGH_VOLTAGE: return "Напряжение выше нормы";
                case ERRORCODE.CODE_ON: return "Включено";
                case ERRORCODE.CODE_OFF: return "Выключено";
                case ERRORCODE.CODE_SYNC_ERROR: return "Ошибка синхронизации конфигурации";
                case ERRORCODE.CODE_BASE_POWER_SUPPLY: return "Ошибки основного источника напряжения";
                case ERRORCODE.CODE_REZERV_POWER_SUPPLY: return "Ошибка резервного источника";
                case ERRORCODE.CODE_ERROR_WITH_TEXT: return "Ошибка с текстом";
                case ERRORCODE.CODE_MODEM_LOW_SIGNAL: return "Слабый сигнал от базовой станции оператора связи";
                case ERRORCODE.CODE_MODEM_PINCODE_PERSIST: return "На сим-карте присутствует пин-код";
                case ERRORCODE.CODE_MODEM_VERSION_UNSUPPORTED: return "Не поддерживаямая версия модема";
                case ERRORCODE.CODE_MODEM_LOW_BALANCE: return "Низкий баланс";
                case ERRORCODE.CODE_MODEM_SMS_CANNOT_SEND: return "Не могу отослать СМС";
                case ERRORCODE.CODE_MODEM_GPRS_CONFIG_ERROR: return "Ошибка конфигурации RS-232";
                case ERRORCODE.CODE_IN_BOOTLOADER: return "Устройство в загрузчике";
                case ERRORCODE.CODE_WIRE1_BREACKAGE: return "Обрыв нагрузки на первом шлейфе";
                case ERRORCODE.CODE_WIRE2_BREACKAGE: return "Обрыв нагрузки на втором шлейфе";
                case ERRORCODE.CODE_OUTPUT_SUPPLY: return "Неисправность выходного напряжения";
                case ERRORCODE.CODE_BATTERY_ABSENT: return "АКБ отсутствует";
                case ERRORCODE.CODE_ALARM_ANGLE: return "Тревога (угол наклона)";
                case ERRORCODE.CODE_ALARM_SHOCK: return "Тревога (удар)";
                case ERRORCODE.CODE_ALARM_AUDIO: return "Тревога (звук)";
                case ERRORCODE.CODE_ALARM_LONG_SIGNAL: return "Тревога (длинный сигнал)";
                case ERRORCODE.CODE_ALARM_LONG_LOW_SIGNAL: return "Тревога (длинный слабый сигнал)";
                case ERRORCODE.CODE_ALARM_LEVEL_1_ERROR: return "Ошибка уровня операционного усилителя 1";
                case ERRORCODE.CODE_ALARM_LEVEL_2_ERROR: return "Ошибка уровня операционного усилителя 2";
                case ERRORCODE.CODE_ALARM_ACCELEROMETER_ERROR: return " Ошибка акселерометра";
                case ERRORCODE.CODE_DISABLED_IN_CONFIGURATION: return "Отключен в конфигурации";
                case ERRORCODE.CODE_BAD_CLIENT: return "Неверный код клиента";
                case ERRORCODE.CODE_CID_NO_ANSWER: return "Нет ответа ContactId";
                case ERRORCODE.CODE_CID_NO_CONFORMATION: return "Нет подтверждения ContactId";
                // Unmapped error codes show their numeric value in hex so they can be traced in
                // the protocol.
                default: return "Неизвестный код ошибки [" + "0x" + ((ushort)errorCode).ToString("x") + "]";
            }
        }
        /// <summary>
        /// получить строку из TCOType
        /// </summary>
        /// <param name="type">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this TCOType type)
        {
            // The system and address variants share one text. SYS_OUTPUT and ADDR_OUTPUT both give
            // the generic output text, and SYS_INPUT and ADDR_INPUT the generic input text, so the
            // label does not show whether a node is a system or an addressable one.
            switch (type)
            {
                case TCOType.SYS_OUTPUT:
                case TCOType.ADDR_OUTPUT:
                    return "Неизв. выход";
                case TCOType.SYS_INPUT:
                case TCOType.ADDR_INPUT:
                    return "Неизв. вход";
                case TCOType.SYS_BISINDICATOR: return "Индикатор состояния";
                case TCOType.READER: return "Считыватель";
                case TCOType.TCO_SCRIPT: return "Скрипт";
                default:
                    // Unlisted types get a fixed text with no number, so all of them display
                    // alike.
                    return "Тип не определен";
            }
        }

        /// <summary>
        /// Получить файл с данными о конфигурации объекта
        /// </summary>
        /// <param name="hw">Сетевое устройство</param>
        /// <returns>Файл с данными конфигурации</returns>
        public static IFilepackable GetFile(this NetDevice hw)
        {
            // Type pattern matching on the runtime class, first match wins; an unmapped class or a
            // null device returns null. SKSHS16 is mapped here although DoubleObject does not
            // create it.
            switch (hw)
            {
                // For every device class listed, the file class is the same one GetFilePack
                // returns, so a new device class needs a case in both methods. This method takes
                // only NetDevice, so settings objects such as Calendar or Area never reach it.
                case KA2 ka2:
                    return new KA2File(ka2);
                case KD2 kd2:
                    return new KD2File(kd2);
                case SKIU01 skiu01:
                    return new SKIU01File(skiu01);
                case SKIU02 skiu02:
                    return new SKIU02File(skiu02);
                case SKIU06 skiu06:
                    return new SKIU06File(skiu06);
                case BISR bisr:
                    return new BISRFile(bisr);
                case BIS01 bis01:
                    return new BIS01File(bis01);
                case PPD ppd01:
                    return new PPDFile(ppd01);
                case PU03 puo3:
                    return new PUO03File(puo3);
                case PUO03r puo3r:
                    return new PUO03rFile(puo3r);
                case SKSHS01 skshs01:
                    return new SKSHS01File(skshs01);
                case SKSHS02 skshs02:
                    return new SKSHS02File(skshs02);
                case SKSHS04 skshs04:
                    return new SKSHS04File(skshs04);
                case SKSHS16 skshs16:
                    return new SKSHS16File(skshs16);
                case TI ti:
                    return new TIFile(ti);
                case RkLadoga rk:
                    return new RkLadogaFile(rk);
                case IBP ibp12:
                    return new IBPFile(ibp12);
                case SKUP skup:
                    return new SKUPFile(skup);
                case PPO ppo01:
                    return new PPOFile(ppo01);
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// Дублировать сетевое устройство
        /// </summary>
        /// <param name="source">Сетевое устройство для дублирования</param>
        /// <returns>Дубликат сетевого устройства</returns>
        public static NetDevice DoubleObject(this NetDevice source)
        {
            // A null source throws NullReferenceException when the switch reads source.Type,
            // before anything is created. nd is assigned in every case that breaks out, and the
            // default returns early, so it is always set by the time it is used below.
            NetDevice nd;
            // The new instance is chosen by the Type code, not by the runtime class, so a Type
            // that does not match the class would produce a different device class. SKSHS16 has no
            // case here, so it is never duplicated and returns null like any other unlisted type.
            switch (source.Type)
            {
                // Each case creates an empty instance with the parameterless constructor. Its
                // content comes from the FileID and data buffer copied in the steps after the
                // switch.
                case NetDevType.BIS_01: nd = new BIS01(); break;
                case NetDevType.BIS: nd = new BISR(); break;
                case NetDevType.KA2: nd = new KA2(); break;
                case NetDevType.KD2: nd = new KD2(); break;
                case NetDevType.PPD01: nd = new PPD(); break;
                case NetDevType.PUO3: nd = new PU03(); break;
                case NetDevType.PUO3R: nd = new PUO03r(); break;
                case NetDevType.RK: nd = new RkLadoga(); break;
                case NetDevType.SKIU01: nd = new SKIU01(); break;
                case NetDevType.SKIU02: nd = new SKIU02(); break;
                case NetDevType.SKIU06: nd = new SKIU06(); break;
                case NetDevType.SKSHS01: nd = new SKSHS01(); break;
                case NetDevType.SKSHS02: nd = new SKSHS02(); break;
                case NetDevType.SKSHS04: nd = new SKSHS04(); break;
                case NetDevType.TI: nd = new TI(); break;
                case NetDevType.SKUP: nd = new SKUP(); break;
                case NetDevType.PPO01: nd = new PPO(); break;
                case NetDevType.IBP12: nd = new IBP(); break;
                default:
                    return null;
            }
            // Only FileID and the raw data buffer are carried over; any state kept outside that
            // buffer is not copied unless handled below.
            nd.FileID = source.FileID;
            // A fresh buffer of the same length is given to the copy before filling it, so the
            // duplicate does not share the byte array of the source.
            nd.SetData(new byte[source.GetData().Length]);
            // Copies the whole source buffer into the array just given to the duplicate. The
            // length comes from the source, and the new array was sized from the same length, so
            // Array.Copy fills it exactly. Because nd.GetData() is the copy target, this step
            // works only if GetData returns the array that SetData stored.
            Array.Copy(source.GetData(), 0, nd.GetData(), 0, source.GetData().Length);
            // KA2 holds wire and AI settings as separate objects, so each is rebuilt from a byte
            // copy of its data; otherwise the duplicate would point at the source's settings
            // objects.
            if (nd.Type == NetDevType.KA2)
            {
                // The check reads the new object's Type, while this cast applies to source. The as
                // cast gives null for any class other than KA2, and the reads of WireSetting1
                // below would then throw, so source must be a KA2 instance whenever its Type is
                // KA2.
                KA2 _nd = nd as KA2;
                KA2 _source = source as KA2;
                // Each settings buffer is copied byte by byte and wrapped in a new settings
                // object, so later edits to the duplicate's wire or AI settings do not reach the
                // source.
                byte[] data = new byte[_source.WireSetting1.GetData().Length];
                // Each array is sized from the source setting's own data length, so WireSetting1,
                // WireSetting2 and AISettings may differ in length. All three must be non-null on
                // the source, or GetData throws here.
                Array.Copy(_source.WireSetting1.GetData(), 0, data, 0, data.Length);
                _nd.WireSetting1 = new WireSettings(data);
                data = new byte[_source.WireSetting2.GetData().Length];
                Array.Copy(_source.WireSetting2.GetData(), 0, data, 0, data.Length);
                _nd.WireSetting2 = new WireSettings(data);
                data = new byte[_source.AISettings.GetData().Length];
                Array.Copy(_source.AISettings.GetData(), 0, data, 0, data.Length);
                _nd.AISettings = new AISettings(data);
            }
            // The duplicate keeps the source's FileID, so both objects carry the same file
            // identifier until a caller changes one of them. Nothing is added to any list here;
            // placing the copy in a configuration is left to the caller.
            return nd;
        }

        /// <summary>
        /// получить строку из типа топологии
        /// </summary>
        /// <param name="topology">Тип топологии</param>
        /// <returns>Строка</returns>
        public static string GetString(this TOPOLOGY topology)
        {
            // Only the two voltage topologies are named. Every other value, including members that
            // may be added to TOPOLOGY later, gets the fixed unknown text with no number.
            switch (topology)
            {
                case TOPOLOGY.RING_BY_VOLTAGE:
                    return "Кольцо";
                case TOPOLOGY.TWORAYS_BY_VOLTAGE:
                    return "Два луча";
                default:
                    return "Неизвестная топология";
            }
        }
        /// <summary>
        /// получить строку из BusterMode
        /// </summary>
        /// <param name="busterMode">Режим работы усилителя</param>
        /// <returns>Строка</returns>
        public static string GetString(this BusterMode busterMode)
        {
            // Each amplifier mode shows its output voltage and current, e.g. POWER_40V100MA gives
            // "40 В, 100 мА". Any other value gets a fixed text without a number.
            switch (busterMode)
            {
                case BusterMode.POWER_20V40MA:
                    return "20 В, 40 мА";
                case BusterMode.POWER_20V100MA:
                    return "20 В, 100 мА";
                case BusterMode.POWER_40V40MA:
                    return "40 В, 40 мА";
                case BusterMode.POWER_40V100MA:
                    return "40 В, 100 мА";
                default:
                    return "Неизвестный типа";
            }
        }
        /// <summary>
        /// получить строку из RS232TYPE
        /// </summary>
        /// <param name="rs232">протокол RS232</param>
        /// <returns>Строка</returns>
        public static string GetString(this RS232TYPE rs232)
        {
            // DISABLED maps to a "no" text rather than an empty string, so a port switched off
            // still shows a visible label in the same place as an active protocol.
            switch (rs232)
            {
                case RS232TYPE.DISABLED:
                    return "Нет";
                case RS232TYPE.PRINTER:
                    return "Принтер";
                case RS232TYPE.MODEM:
                    return "Модем";
                case RS232TYPE.ARCHER:
                    return "РРОП(ИСБ Стрелец)";
                default:
                    // The fallback prints the enum name if the value is named, otherwise its
                    // number.
                    return string.Format("Неизвестный тип {0}", rs232);
            }
        }
        /// <summary>
        /// получить строку из WorkMode
        /// </summary>
        /// <param name="workMode">Режим работы последовательного порта</param>
        /// <returns>Строка</returns>
        public static string GetString(this WorkMode workMode)
        {
            // The three work modes cover the off state and the main and reserve channels. As in
            // the RS232 overload, the fallback formats the value through the enum's own ToString.
            switch (workMode)
            {
                case WorkMode.WORK_MODE_OFF:
                    return "Отключено";
                case WorkMode.WORK_MODE_MAIN:
                    return "Основной канал";
                case WorkMode.WORK_MODE_REZERV:
                    return "Резервный канал";
                default:
                    return string.Format("Неизвестный режим работы {0}", workMode);
            }
        }
        /// <summary>
        /// получить строку из UserAccess
        /// </summary>
        /// <param name="userAccess">Тип пользователя</param>
        /// <returns>Строка</returns>
        public static string GetString(this UserAccess userAccess)
        {
            // Only the operator and administrator levels have texts. The fallback prints the value
            // read as ushort in decimal inside square brackets; for example, an unlisted 5 gives
            // "[Неизвестный тип пользователя:5]".
            switch (userAccess)
            {
                case UserAccess.ACCESS_LEVEL_OPERATOR:
                    // Display texts for the access levels come from the project resources, not
                    // from literals.
                    return Resources.OperatorAccessMessage;
                case UserAccess.ACCESS_LEVEL_ADMINISTRATOR:
                    return Resources.AdminAccessMessage;
                default:
                    return "[Неизвестный тип пользователя:" + ((ushort)userAccess).ToString() + "]";
            }
        }
        /// <summary>
        /// получить строку из DAYTYPE
        /// </summary>
        /// <param name="dayType">Тип дня</param>
        /// <returns>Строка</returns>
        public static string GetString(this DAYTYPE dayType)
        {
            // A day is either a workday or a holiday. Any other value is formatted through the
            // enum's ToString, so it shows a member name if one exists, or else the number.
            switch (dayType)
            {
                case DAYTYPE.AC_TZ_WORKDAY:
                    return "Рабочий";
                case DAYTYPE.AC_TZ_HOLIDAY:
                    return "Выходной";
                default:
                    return string.Format("Неизвестный типа {0}", dayType);
            }
        }
        /// <summary>
        /// получить строку из InstructionType
        /// </summary>
        /// <param name="instructionType">Тип инструкции скрипта</param>
        /// <returns>Строка</returns>
        public static string GetString(this Enums.Script.InstructionType instructionType)
        {
            // The enum is written with its Enums.Script namespace because that namespace is not in
            // the using list. Command, condition and label are the three instruction kinds named;
            // other values give a fixed text.
            switch (instructionType)
            {
                case Enums.Script.InstructionType.Command: return "Действие";
                case Enums.Script.InstructionType.Condition: return "Условие";
                case Enums.Script.InstructionType.Label: return "Метка";
                default:
                    return "Неизвестный тип";
            }
        }
        /// <summary>
        /// получить строку из ConfigType
        /// </summary>
        /// <param name="configType">Тип конфигурации</param>
        /// <returns>Строка</returns>
        public static string GetString(this ConfigType configType)
        {
            // Each configuration kind maps to a noun for display. Since an unmapped value produces
            // nothing visible, a caller that builds a label by appending this text gets the label
            // with no type in it.
            switch (configType)
            {
                case ConfigType.ZONE: return "Область";
                case ConfigType.TCO: return "Техническое средство";
                case ConfigType.USER: return "Пользователь";
                case ConfigType.SYSTEMCLOCK: return "Работа с системными часами";
                case ConfigType.VAR: return "Переменная";
                case ConfigType.SCRIPT: return "Скрипт";
                case ConfigType.PPK: return "Конфигурация ППК";
                // Unmapped configuration types return an empty string rather than null.
                default: return string.Empty;
            }
        }
        /// <summary>
        /// получить строку из ConnectionFailType
        /// </summary>
        /// <param name="failType">Тип ошибки при подключении</param>
        /// <returns>Строка</returns>
        public static string GetString(this ConnectionFailType failType)
        {
            // The PortBusy and SilenceInLine texts are multi-line and list possible causes.
            // NoReply and the default are single-line, VersionNotFit ends with a trailing line
            // break, and the last cause line of SilenceInLine has none.
            switch (failType)
            {
                case ConnectionFailType.PortBusy:
                    // Each reason line is joined by Environment.NewLine followed by a literal CR
                    // LF and a run of tabs, so the text breaks twice and is indented for display.
                    return string.Format("Программа не может открыть порт! Возможные причины:{0}\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t-  Неправильно установлен драйвер;{0}\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t-  Порт занят другим устройством;{0}",
                        Environment.NewLine);
                case ConnectionFailType.NoReply:
                    return "Программа не может связаться с прибором!";
                case ConnectionFailType.SilenceInLine:
                    return string.Format("'Тишина' на линии! Возможные причины:{0}\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t-  Нет физического подключения к прибору;{0}\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t-  Выбран неверный COM порт на ПК;{0}\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t-  прибор не включен;{0}\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t-  В списке устройств прибора нет ни одного устройства (необходимо добавить ПК в список);{0}\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t-  Неисправность адаптера RS-485;",
                        Environment.NewLine);
                // Environment.NewLine splits the message into a headline and a detail line and
                // appears once more at the end, so the text ends with a line break.
                case ConnectionFailType.VersionNotFit:
                    return "Несовместимость версий ППК!" + Environment.NewLine
                        + "Версии в приборе и в конфигураторе отличаются" + Environment.NewLine;
                case ConnectionFailType.WrongSerialNumber:
                    return "Ошибка подключения" + Environment.NewLine + "Серийный номер в приборе отличается от серийного номера в конфигураторе";
                default:
                    return "Невозможно подключиться к прибору по неизвестной причине!";
            }
        }
        /// <summary>
        /// получить строку из FileIDS
        /// </summary>
        /// <param name="fileID">ID файла</param>
        /// <returns>Строка</returns>
        public static string GetString(this FileIDS fileID)
        {
            // AI_CONF and WIRE_V2 return the same text, so the label alone does not show which of
            // the two file IDs a file has. WIRE1 and WIRE2 get numbered texts of their own.
            switch (fileID)
            {
                case FileIDS.CommonSettings: return "Настройки прибора";
                case FileIDS.IP_CONF: return "Настройки Ethernet";
                case FileIDS.UDP_CONF: return "Настройки UDP";
                case FileIDS.RS232CONF: return "Настройки RS232";
                case FileIDS.RS485_CONF: return "Настройки RS485";
                case FileIDS.AI_CONF: return "Настройки Адресного шлейфа";
                case FileIDS.WIRE_V2: return "Настройки Адресного шлейфа";
                case FileIDS.WIRE1: return "Адресный шлейф 1";
                case FileIDS.WIRE2: return "Адресный шлейф 2";
                case FileIDS.USERDB_FILE: return "Пользователи";
                case FileIDS.CALENDAR_FILE: return "Настройки Календаря";
                case FileIDS.IS_LOCAL_VARIABLE: return "Локальная переменная";
                case FileIDS.IS_AREA_VARIABLE: return "Переменная области";
                case FileIDS.IS_GLOBAL_VARIABLE: return "Глобальная переменная";
                case FileIDS.SMS_FILE: return "Настройки СМС команд";
                case FileIDS.PERIPHERY_CONF: return "Настройки Периферии";
                case FileIDS.AREAS: return "Области";
                case FileIDS.ACCESSLEVELS: return "Уровни доступа";
                case FileIDS.TIMEZONES: return "Временные зоны";
                case FileIDS.NET_DEVICES: return "Сетевый устройтства";
                case FileIDS.SCRIPTS: return "Скрипты";
                case FileIDS.IP_DEVICES: return "IP устройства";
                default:
                    break;
            }
            // Unlisted file IDs fall back to the enum name, or the number if the value is not a
            // named member.
            return fileID.ToString();
        }
        /// <summary>
        /// получить строку из Language
        /// </summary>
        /// <param name="language">Язык</param>
        /// <returns>Строка</returns>
        public static string GetString(this Language language)
        {
            // LANGUAGE_DEFAULT has its own text, so the empty string comes back only for values
            // outside the three listed.
            switch (language)
            {
                case Language.LANGUAGE_DEFAULT: return "По умолчанию";
                case Language.LANGUAGE_ENLISH: return "Английский";
                case Language.LANGUAGE_RUSSIAN: return "Русский";
                // Unmapped languages return an empty string.
                default: return "";
            }
        }
        /// <summary>
        /// получить строку из ConnectionType
        /// </summary>
        /// <param name="connectionType">Канал связи</param>
        /// <returns>Строка</returns>
        public static string GetString(this ConnectionType connectionType)
        {
            // Incoming TCP connections are split by transport and by main or reserve channel.
            // Outgoing TCP and the RS485 master and slave roles have one text each, and NONE gets
            // an unknown text. Any other value prints as its int in square brackets, e.g.
            // "Неизвестный тип [12]" for 12 if 12 has no case.
            switch (connectionType)
            {
                case ConnectionType.IN_ETHERNET_TCP:
                    return "Входящее соединение по TCP через ETHERNET";
                case ConnectionType.IN_ETHERNET_TCP_REZERV:
                    return "Входящее соединение по TCP через ETHERNET, резервный канал";
                case ConnectionType.IN_GPRS_TCP:
                    return "Входящее соединение по TCP через GPRS модем";
                case ConnectionType.IN_GPRS_TCP_REZERV:
                    return "Входящее соединение по TCP через GPRS модем, резервный канал";
                case ConnectionType.IN_TCP:
                    return "Входящее соединение по TCP";
                case ConnectionType.NONE:
                    return "Не известно";
                case ConnectionType.OUT_TCP:
                    return "Исходящее соединение по TCP";
                case ConnectionType.RS485_MASTER:
                    return "Соединение: мастер 485";
                case ConnectionType.RS485_SLAVE:
                    return "Соединение: ведомый 485";
                default:
                    return string.Format("Неизвестный тип [{0}]", (int)connectionType);
            }
        }
        /// <summary>
        /// получить строку из Routing
        /// </summary>
        /// <param name="routing">Тип таблицы маршрутов</param>
        /// <returns>Строка</returns>
        public static string GetString(this Routing routing)
        {
            // Routing is either dynamic or static, and any other value gets a fixed text with no
            // number.
            switch (routing)
            {
                case Routing.DYNAMIC:
                    return "Динамический";
                case Routing.STATIC:
                    return "Статический";
                default:
                    return "Неизвестный тип";
            }
        }
        /// <summary>
        /// получить строку из GLOBALSECTIONS
        /// </summary>
        /// <param name="globalsections">Отображение глобальных облатей</param>
        /// <returns>Строка</returns>
        public static string GetString(this GLOBALSECTIONS globalsections)
        {
            // The fallback prints the value read as byte in decimal. For example, if 7 is neither
            // HIDE nor SHOW, it gives "Отображение [7]".
            switch (globalsections)
            {
                case GLOBALSECTIONS.HIDE:
                    return "Скрывать глобальные области";
                case GLOBALSECTIONS.SHOW:
                    return "Показывать глобальные области";
                default:
                    return string.Format("Отображение [{0}]", (byte)globalsections);
            }
        }
        /// <summary>
        /// получить строку из APType
        /// </summary>
        /// <param name="apType">Тип Точки доступа</param>
        /// <returns>Строка</returns>
        public static string GetString(this APType apType)
        {
            // NOT_USED has a text of its own, so null comes back only for values outside the five
            // listed, never for an access point that is simply unused.
            switch (apType)
            {
                case APType.NOT_USED: return "Не используется";
                case APType.READER_BUTTON_OUT: return "УСК и кнопка";
                case APType.TWO_READERS_TYPE1: return "2 УСК (тип 1)";
                case APType.TWO_READERS_TYPE2: return "2 УСК (тип 2)";
                case APType.TURNGATE: return "Турникет";
                // Unmapped access point types return null rather than a placeholder text, and so
                // do the reader settings, reader interface and periphery mode methods below;
                // callers must check for null.
                default: return null;
            }
        }
        /// <summary>
        /// получить строку из ReaderSettings
        /// </summary>
        /// <param name="readerSettings">Тип УСК ТД и режим прохода</param>
        /// <returns>Строка</returns>
        public static string GetString(this ReaderSettings readerSettings)
        {
            // Only exact matches of the five listed values give a text. Any other value, including
            // a combination of them, gives null.
            switch (readerSettings)
            {
                case ReaderSettings.WIEGAND: return "Wiegand26";
                case ReaderSettings.REQUIRE_PIN_AND_CARD_READER1: return "Только карта + ПИН";
                case ReaderSettings.DENY_PIN_READER1: return "Нет доступа по ПИН";
                case ReaderSettings.REQUIRE_PIN_AND_CARD_READER2: return "Только карта + ПИН R2";
                case ReaderSettings.DENY_PIN_READER2: return "Нет доступа по ПИН R2";
                default: return null;
            }
        }
        /// <summary>
        /// получить строку из ReaderInterface
        /// </summary>
        /// <param name="readerInterface">Тип интерфейса УСК ТД</param>
        /// <returns>Строка</returns>
        public static string GetString(this ReaderInterface readerInterface)
        {
            // Each interface text names the reader protocol, and the two Touch Memory variants
            // differ only in the bracketed suffix. Any other value gives null.
            switch (readerInterface)
            {
                case ReaderInterface.Wiegand26: return "Wiegand";
                case ReaderInterface.TouchMemory_IButton: return "Touch Memory (iButton)";
                case ReaderInterface.TouchMemory_IButton26: return "Touch Memory (iButton-26)";
                default: return null;
            }
        }
        /// <summary>
        /// получить строку из PeripheryMode
        /// </summary>
        /// <param name="peripheryMode">Тип периферии</param>
        /// <returns>Строка</returns>
        public static string GetString(this PeripheryMode peripheryMode)
        {
            // Each mode text lists the inputs, outputs, readers and relays that the mode provides.
            // Modes other than the four listed give null.
            switch (peripheryMode)
            {
                case PeripheryMode.Mode1:
                    return "Вход 1,2,3,4 Выход 3,4,5 и Реле 1";
                case PeripheryMode.Mode2:
                    return "ТД с УСК ТД 1.1 (кнопка выхода)";
                case PeripheryMode.Mode3:
                    return "ТД с УСК ТД 1.1 , 1.2 и Вход 1";
                case PeripheryMode.Mode4:
                    return "УСК 1,2 Вход 1,2 и Реле 1";
                default:
                    return null;
            }
        }
        /// <summary>
        /// получить строку из CompareCondition
        /// </summary>
        /// <param name="condition">Тип условия</param>
        /// <returns>Строка</returns>
        public static string GetString(this CompareCondition condition)
        {
            // Each condition names the configuration quantity it compares, such as the
            // configuration size or the number of areas, users, files or script instructions. Any
            // other value gets a fixed text with no number.
            switch (condition)
            {
                case CompareCondition.CfgSize: return "Размер конфигурации";
                case CompareCondition.NetDeviceCount: return "Число устройств RS-485";
                case CompareCondition.Ka2Count: return "Число Ка2";
                case CompareCondition.AreaCount: return "Число областей";
                case CompareCondition.NodeCount: return "Число технических средства";
                case CompareCondition.UserCount: return "Число пользователей";
                case CompareCondition.FileCount: return "Число файлов";
                case CompareCondition.AUCount: return "Число АУ на шлейфах прибора";
                case CompareCondition.ScriptInstrCount: return "Число инструкций в скриптах";
                default: return "Неизвестное условие";
            }
        }
        /// <summary>
        /// получить строку из интервала времени
        /// </summary>
        /// <param name="interval">Интервал времени</param>
        /// <returns>Строка</returns>
        public static string GetString(this TimingInterval interval)
        {
            // Intervals run from not set through 10 seconds to 10 minutes. The fallback prints the
            // value read as byte in decimal inside square brackets; for example, an unlisted 9
            // gives a text ending in "[9]".
            switch (interval)
            {
                case TimingInterval.INTERVAL_NOT: return "Не задано";
                case TimingInterval.INTERVAL_10S: return "10 сек.";
                case TimingInterval.INTERVAL_15S: return "15 сек.";
                case TimingInterval.INTERVAL_30S: return "30 сек.";
                case TimingInterval.INTERVAL_1MIN: return "1 мин.";
                case TimingInterval.INTERVAL_5MIN: return "5 мин.";
                case TimingInterval.INTERVAL_10MIN: return "10 мин.";
                default: return "Неизвестный тип устройства [" + ((byte)interval).ToString() + "]";
            }
        }
        /// <summary>
        /// получить строку из типа устройства КР-Ладога
        /// </summary>
        /// <param name="type">Тип устройства КР-Ладога</param>
        /// <returns>Строка</returns>
        public static string GetString(this RieltaType type)
        {
            // Each RieltaType value maps to a model name. NONE also maps to a model name rather
            // than to an empty or "none" text, so every named value, NONE included, displays as a
            // device. Unknown values print as byte in decimal.
            switch (type)
            {
                case RieltaType.NONE: return "БРШС-РК";
                case RieltaType.PD_RK: return "ПД-РК-РК";
                case RieltaType.MK_RK: return "МК-РК";
                case RieltaType.MK1_RK: return "МК исп.1-РК";
                case RieltaType.MK2_RK: return "МК исп.2-РК";
                case RieltaType.MK3_RK: return "МК исп.3-РК";
                case RieltaType.MK4_RK: return "МК исп.4-РК";
                case RieltaType.IPR_RK: return "ИПР-РК";
                case RieltaType.FOTON12_RK: return "Фотон-12-РК";
                case RieltaType.FOTON19_RK: return "Фотон-19-РК";
                case RieltaType.FOTON_SH2_RK: return "Фотон-Ш2-РК";
                case RieltaType.FOTON12B_RK: return "Фотон-12Б-РК";
                case RieltaType.GLASS_3_RK: return "Стекло-3-РК";
                case RieltaType.KTC_RK: return "КТС-РК";
                case RieltaType.PIRON8_RK: return "Пирон-8-РК";
                case RieltaType.PIRON8B_RK: return "Пирон-8Б-РК";
                case RieltaType.STZ_RK: return "СТЗ-РК";
                case RieltaType.GRAN_RK: return "Грань-РК";
                case RieltaType.TRUBACH_RK: return "Трубач-РК";
                case RieltaType.TRUBACH_T_RK: return "Трубач-Т-РК";
                case RieltaType.ZVON_RK: return "Звон-РК";
                case RieltaType.BKV_RK: return "БКВ-РК";
                case RieltaType.BRV_RK: return "БРВ-РК";
                case RieltaType.KTC1_RK: return "КТС-1-РК";
                case RieltaType.PIRON_S2_RK: return "Пирон-S2-РК";
                case RieltaType.PIRON4_RK: return "Пирон-4-РК";
                case RieltaType.PIRON5_RK: return "Пирон-5-РК";
                case RieltaType.STZ1_RK: return "СТЗ-1-РК";
                default:
                    return "Неизвестный тип устройства [" + ((byte)type).ToString() + "]";
            }
        }

        /// <summary>
        /// получить строку из TroubleState
        /// </summary>
        /// <param name="state">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this TroubleState state)
        {
            // Trouble states are shown as normal, warning, trouble or lost connection, in that
            // order of the cases.
            switch (state)
            {
                case TroubleState.NORM:
                    return "Норма";
                case TroubleState.WARNING:
                    return "Предупреждение";
                case TroubleState.TROUBLE:
                    return "Неисправность";
                case TroubleState.LOSTCONNECTION:
                    return "Нет связи";
                default:
                    // Unmapped states return an empty string, here and in the other state methods
                    // below.
                    return string.Empty;
            }
        }
        /// <summary>
        /// получить строку из FireState
        /// </summary>
        /// <param name="state">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this FireState state)
        {
            // ATTENTION shows the plain fire text and FIRE shows the "fire 2" text, so the first
            // stage is labeled as a fire, not as attention. Other values give an empty string.
            switch (state)
            {
                case FireState.NORM:
                    return "Норма";
                case FireState.ATTENTION:
                    return "Пожар";
                case FireState.FIRE:
                    return "Пожар 2";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// получить строку из AlarmState
        /// </summary>
        /// <param name="state">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this AlarmState state)
        {
            // Four alarm states are named, including burglary and silent alarm; anything else
            // gives an empty string.
            switch (state)
            {
                case AlarmState.NORM:
                    return "Норма";
                case AlarmState.ALARM:
                    return "Тревога";
                case AlarmState.BURGLARY:
                    return "Проникновение";
                case AlarmState.SILENTALARM:
                    return "Тихая тревога";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// получить строку из AccessPointState
        /// </summary>
        /// <param name="state">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this AccessPointState state)
        {
            // The normal, blocked and unblocked access point states each have a text, as does
            // AUPSUCCESS. Other values give an empty string.
            switch (state)
            {
                case AccessPointState.NORM:
                    return "Норма";
                case AccessPointState.AUPSUCCESS:
                    return "Тревога";
                case AccessPointState.BLOCKED:
                    return "Заблокирована";
                case AccessPointState.DEBLOCKED:
                    return "Разблокирована";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// получить строку из BypassState
        /// </summary>
        /// <param name="state">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this BypassState state)
        {
            // NOT covers both "no bypass" and "on duty", and DISABLE means in repair. The two
            // DISABLE_BY values say whether the bypass lasts until the next arming or until the
            // next restore.
            switch (state)
            {
                case BypassState.NOT:
                    return "Нет обхода / На дежурстве";
                case BypassState.DISABLE:
                    return "В ремонте";
                case BypassState.DISABLE_BY_ARM:
                    return "Обойдён до следующего взятия";
                case BypassState.DISABLE_BY_RESTORE:
                    return "Обойдён до следующего восстановления";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// получить строку из EXTINGUISHINGSTATE
        /// </summary>
        /// <param name="state">Основной объект</param>
        /// <returns>Строка</returns>
        public static string GetString(this EXTINGUISHINGSTATE state)
        {
            // AUTO_OFF shows as normal with automation off. Evacuation, extinguishing and the end
            // of extinguishing each have a text, and other values give an empty string.
            switch (state)
            {
                case EXTINGUISHINGSTATE.AUTO_OFF:
                    return "Норма (автоматика откл.)";
                case EXTINGUISHINGSTATE.END_OF_EXTINGUICHING:
                    return "Пожаротушение закончено";
                case EXTINGUISHINGSTATE.EVACUATION:
                    return "Идет эвакуация";
                case EXTINGUISHINGSTATE.EXTINGUICHING:
                    return "Идет пожаротушение";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Получить перечисление файлов конфигурации
        /// </summary>
        /// <param name="configObjects">Список конфигурации</param>
        /// <returns>Перечисление файлов конфигурации</returns>
        internal static IEnumerable<IFilepackable> GetFilePacks(this IEnumerable<ConfigObjectBase> configObjects)
        {
            // All User objects are collected into a single UserDBFile added last, while every
            // other object becomes its own file in input order; items with no file mapping are
            // dropped silently.
            var lrt = new List<IFilepackable>();
            // Collects every User in input order, so the single UserDBFile added at the end lists
            // users in the same order they appeared in configObjects.
            var users = new List<User>();
            // A null sequence throws at this foreach. A null item is not a User, and its
            // GetFilePack call still runs because an extension method accepts a null receiver; the
            // switch there returns null, so the item is dropped without an exception.
            foreach (ConfigObjectBase item in configObjects)
            {
                if (item is User usr)
                {
                    users.Add(usr);
                    // continue keeps each User out of the per-object path, so users end up only in
                    // the combined UserDBFile and never as separate files.
                    continue;
                }
                var file = item.GetFilePack();
                if (file != null)
                    lrt.Add(file);
            }
            // With no users in the input, no user database file is produced at all.
            if (users.Count > 0)
                lrt.Add(new UserDBFile(users));
            // The result is a List built in full before returning, so later changes to
            // configObjects do not change the returned sequence.
            return lrt;
        }
        /// <summary>
        /// Получить перечисление файлов конфигурации
        /// </summary>
        /// <param name="rc">Основная конфигурация ППК</param>
        /// <returns>Перечисление файлов конфигурации</returns>
        public static IEnumerable<IFilepackable> GetStuffedFilePacks(this RubiconConfigInfo rc)
        {
            // rc must be non-null. AreasList, AccessLevels, RS485Settings.Devices and Scripts (for
            // versions that use it) are enumerated through GetFilePacks, so each must be non-null.
            // RS485Settings and Calendar must also be non-null, because their members are read
            // directly.
            var lrt = new List<IFilepackable>();

            // Area files come first. The files up to and including the calendar are added in a
            // fixed order that does not depend on the panel version; version-specific files follow
            // after them.
            lrt.AddRange(rc.AreasList.GetFilePacks());
            // GetFilePack returns null for unmapped types, and Add does not filter, so the result
            // can hold null entries when a setting object is null or of an unmapped type; callers
            // must tolerate them.
            lrt.Add(rc.CommonSettings.GetFilePack());
            lrt.AddRange(rc.AccessLevels.GetFilePacks());
            // The users list is always packed, even when empty, unlike GetFilePacks, which adds a
            // UserDBFile only if at least one User was found.
            lrt.Add(new UserDBFile(rc.UsersList));
            // Network devices go through GetFilePacks, so each device becomes one file via
            // GetFilePack, and devices of a class with no case there are left out instead of
            // adding null.
            lrt.AddRange(rc.RS485Settings.Devices.GetFilePacks());
            // The RS485 settings file comes right after its device files, and before the time zone
            // and calendar files.
            lrt.Add(rc.RS485Settings.GetFilePack());
            // The null-conditional only guards the TimeZones lookup: a null Calendar passes null
            // into GetFilePacks, whose foreach throws NullReferenceException, and the next line
            // also dereferences Calendar, so Calendar must be non-null here.
            lrt.AddRange((rc.Calendar?.TimeZones).GetFilePacks());
            // The calendar file comes after the time zone files it belongs with.
            lrt.Add(rc.Calendar.GetFilePack());

            // Which optional files are sent depends on the panel version. Unknown gets every
            // optional file except PeripheryConf and UdpSettings, PPK gets only the wire files,
            // PPK_M adds scripts, PPK_E adds SMS, periphery, RS232 and IP devices, and PPK_E_9 and
            // PPK_T drop the wire files but add UDP settings.
            switch (rc.PPKVersion)
            {
                case PPKType.Unknown:
                    // In every case that includes them, the wire-related files are added in the
                    // order AISettings, WireSettings1, WireSettings2, ahead of any scripts.
                    lrt.Add(rc.AISettings.GetFilePack());
                    lrt.Add(rc.WireSettings1.GetFilePack());
                    lrt.Add(rc.WireSettings2.GetFilePack());
                    // Scripts go through GetFilePacks, so each script becomes its own file, and a
                    // version with an empty script list adds none.
                    lrt.AddRange(rc.Scripts.GetFilePacks());
                    lrt.Add(rc.SMSCommands.GetFilePack());
                    lrt.Add(rc.RS232Settings.GetFilePack());
                    lrt.Add(rc.IPDeviceSettings.GetFilePack());
                    break;
                case PPKType.PPK:
                    lrt.Add(rc.AISettings.GetFilePack());
                    lrt.Add(rc.WireSettings1.GetFilePack());
                    lrt.Add(rc.WireSettings2.GetFilePack());
                    break;
                case PPKType.PPK_M:
                    lrt.Add(rc.AISettings.GetFilePack());
                    lrt.Add(rc.WireSettings1.GetFilePack());
                    lrt.Add(rc.WireSettings2.GetFilePack());
                    lrt.AddRange(rc.Scripts.GetFilePacks());
                    break;
                case PPKType.PPK_E:
                    lrt.Add(rc.AISettings.GetFilePack());
                    lrt.Add(rc.WireSettings1.GetFilePack());
                    lrt.Add(rc.WireSettings2.GetFilePack());
                    lrt.AddRange(rc.Scripts.GetFilePacks());
                    lrt.Add(rc.SMSCommands.GetFilePack());
                    lrt.Add(rc.PeripheryConf.GetFilePack());
                    lrt.Add(rc.RS232Settings.GetFilePack());
                    lrt.Add(rc.IPDeviceSettings.GetFilePack());
                    break;
                case PPKType.PPK_E_9:
                case PPKType.PPK_T:
                    // PPK_E_9 and PPK_T have no wire files, so their optional part starts with
                    // scripts. UDP settings go between the RS232 and IP device settings.
                    lrt.AddRange(rc.Scripts.GetFilePacks());
                    lrt.Add(rc.SMSCommands.GetFilePack());
                    lrt.Add(rc.RS232Settings.GetFilePack());
                    lrt.Add(rc.UdpSettings.GetFilePack());
                    lrt.Add(rc.IPDeviceSettings.GetFilePack());
                    break;
            }



            // For ZDV, or any version value without a case in the switch, nothing is added there,
            // so the result holds only the common files added before it.
            return lrt;
        }
        /// <summary>
        /// Получить файл с данными КОБ
        /// </summary>
        /// <param name="configObject">КОБ с данными</param>
        /// <returns>Файл с данными конфигурации</returns>
        public static IFilepackable GetFilePack(this ConfigObjectBase configObject)
        {
            // First matching type wins, so a subclass must appear before its base type to get its
            // own file class. Null or unmapped objects return null, which callers such as
            // GetFilePacks skip.
            switch (configObject)
            {
                case CommonSettings cs:
                    return new CommonSettingsFile(cs);
                case RS485Settings rs485:
                    return new RS485SettingsFile(rs485);
                case RS232Settings rs232:
                    return new RS232SettingsFile(rs232);
                case IPDeviceSettings ipds:
                    return new IPDeviceSettingsFile(ipds);
                case UDPServerSettings udp:
                    return new UDPServerSettingsFile(udp);
                case AccessLevel al:
                    return new AccessLevelFile(al);
                case Calendar c:
                    return new CalendarFile(c);
                case Script sc:
                    return new ScriptFile(sc);
                case SMSCommands smsd:
                    return new SMSCommandsFile(smsd);
                // The type is written with its namespace because System, also in the using list,
                // has a type named TimeZone as well.
                case Configurations.CalendarAndTimeZones.TimeZone tz:
                    return new TimeZoneFile(tz);
                case WireSettings ws:
                    return new WireSettingsFile(ws);
                case AISettings ais:
                    return new AISettingsFile(ais);
                case Area a:
                    // An area file is built from the area together with its own TCO list.
                    return new AreaFile(a, a.TCOs);
                // These device cases list the same classes with the same file classes as GetFile,
                // so a new device class needs a case in both methods to be packed by either.
                case BISR bisr:
                    return new BISRFile(bisr);
                case BIS01 bis01:
                    return new BIS01File(bis01);
                case KA2 ka2:
                    return new KA2File(ka2);
                case KD2 kd2:
                    return new KD2File(kd2);
                case SKIU01 skiu01:
                    return new SKIU01File(skiu01);
                case SKIU02 skiu02:
                    return new SKIU02File(skiu02);
                case SKIU06 skiu06:
                    return new SKIU06File(skiu06);
                case PPD ppd01:
                    return new PPDFile(ppd01);
                case PU03 puo3:
                    return new PUO03File(puo3);
                case PUO03r puo3r:
                    return new PUO03rFile(puo3r);
                case SKSHS01 skshs01:
                    return new SKSHS01File(skshs01);
                case SKSHS02 skshs02:
                    return new SKSHS02File(skshs02);
                case SKSHS04 skshs04:
                    return new SKSHS04File(skshs04);
                case SKSHS16 skshs16:
                    return new SKSHS16File(skshs16);
                case TI ti:
                    return new TIFile(ti);
                case RkLadoga ri:
                    return new RkLadogaFile(ri);
                case IBP ibp:
                    return new IBPFile(ibp);
                case SKUP skup:
                    return new SKUPFile(skup);
                case PPO ppo:
                    return new PPOFile(ppo);
                // PeripheryConf and IpPpk are handled only here, not in GetFile, since neither is
                // one of the network device classes listed there.
                case PeripheryConf pc:
                    return new PeripheryConfFile(pc);
                case IpPpk ipPpk:
                    return new IpPpkFile(ipPpk);
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// Получить размер АУ
        /// </summary>
        /// <param name="auType">Тип АУ</param>
        /// <returns>Размер АУ</returns>
        public static int GetSize(this AUType auType)
        {
            // Size of each device kind as this table gives it. OSZ and any type not listed both
            // give 0, so a 0 result does not tell a known zero-size device from an unknown one.
            // Example: three AOPI and one ISM4 sum to 2*3+7 = 13.
            switch (auType)
            {
                // These ten types each count as one unit. For example, two MKZ and one AVI sum to
                // 3.
                case AUType.MKZ:
                case AUType.AVI:
                case AUType.ADPI:
                case AUType.AR1:
                case AUType.AMK:
                case AUType.ATI:
                case AUType.A2RPI:
                case AUType.A2DPI:
                case AUType.ARMINI:
                case AUType.IRS:
                    return 1;
                case AUType.OSZ:
                    return 0;
                // AOPI counts as two, so one AOPI and one MKZ sum to 3.
                case AUType.AOPI:
                    return 2;
                // MPT, A2ISM2 and AR5 each count four, while ISM220 just below counts three.
                // Example: one MPT and one ISM220 sum to 7.
                case AUType.MPT:
                case AUType.A2ISM2:
                case AUType.AR5:
                    return 4;
                case AUType.ISM220:
                    return 3;
                // ISM1 and ISM2 share the size 6, while ISM4 is 7 and ISM5 is 10. Example: one
                // ISM1 plus one ISM5 sums to 16.
                case AUType.ISM1:
                case AUType.ISM2:
                    return 6;
                case AUType.ISM4:
                    return 7;
                case AUType.ISM5:
                    return 10;
                default:
                    return 0;
            }
        }
    }
}
