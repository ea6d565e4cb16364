/*
 * Holds per-device-type limits used when a configuration moves to another device type, and turns a
 * comparison against them into user-facing text. GetMax dispatches each CompareCondition to its
 * own limit table, which is a switch over PPKType that returns 0 for any type it does not list.
 * GetConvertConditionDescription fetches that limit when none is passed, compares the current
 * value against it and, on excess, builds a message that names the condition through
 * GetConditionName. Statistic reads the same limits through GetMax.
 */
using SolsaRio.Enums;
using SolsaRio.Extensions;

namespace SolsaRio
{
    public static class RubiconManager
    {
        /// <summary>
        /// Returns the label for each known condition; any value not listed falls through to the
        /// unknown-condition text.
        /// </summary>
        public static string GetConditionName(CompareCondition condition)
        {
            switch (condition)
            {
                case CompareCondition.CfgSize:
                    return "Размер конфигурации";
                case CompareCondition.NetDeviceCount:
                    return "Число устройств RS-485";
                case CompareCondition.Ka2Count:
                    return "Число Ка2";
                case CompareCondition.AreaCount:
                    return "Число областей";
                case CompareCondition.NodeCount:
                    return "Число технических средства";
                case CompareCondition.UserCount:
                    return "Число пользователей";
                case CompareCondition.FileCount:
                    return "Число файлов";
                case CompareCondition.AUCount:
                    return "Число АУ на шлейфах прибора";
                case CompareCondition.ScriptInstrCount:
                    return "Число инструкций в скриптах";
            }

            return "Неизвестное условие";
        }

        /// <summary>
        /// A value at or below the limit yields the success text. Example: CfgSize moving to PPK
        /// with currentValue 50000 looks up 40960, finds 50000 &gt; 40960 and returns the message
        /// with both numbers.
        /// </summary>
        public static string GetConvertConditionDescription(CompareCondition condition,
            PPKType newVersion, int currentValue,
            int maxValue = 0)
        {
            // Zero doubles as the lookup signal, so an explicit 0 is replaced by the table value;
            // when the table also gives 0 for this pair, only a currentValue of 0 or less passes.
            if (maxValue == 0)
            {
                maxValue = GetMax(newVersion, condition);
            }

            if (currentValue <= maxValue)
            {
                return "Успешно";
            }

            var deviceDescription = $"При переходе на версию прибора: {newVersion.GetString()}";

            return $"{deviceDescription}. Параметр \"{GetConditionName(condition)}\" не должен превышать: {maxValue}. Текущее значение: {currentValue}";
        }

        /// <summary>
        /// Routes each condition to its table; an unlisted condition gives 0, which
        /// GetConvertConditionDescription compares like any other limit.
        /// </summary>
        public static int GetMax(PPKType version, CompareCondition condition)
        {
            switch (condition)
            {
                case CompareCondition.CfgSize:
                    return GetMaxCfgSize(version);
                
                case CompareCondition.NetDeviceCount:
                    return GetMaxNetDeviceCount(version);
                
                case CompareCondition.Ka2Count:
                    return GetMaxKa2DeviceCount(version);
                
                case CompareCondition.AreaCount:
                    return GetMaxAreaCount(version);
                
                case CompareCondition.NodeCount:
                    return GetMaxNodeCount(version);
                
                case CompareCondition.UserCount:
                    return GetMaxUserCount(version);
                
                case CompareCondition.FileCount:
                    return GetMaxFileCount(version);
                
                case CompareCondition.AUCount:
                    return GetMaxAUCount(version);
                
                case CompareCondition.ScriptInstrCount:
                    return GetMaxScriptInstrCount(version);
            }

            return 0;
        }

        /// <summary>
        /// PPK and any other unlisted type get 0, so through GetConvertConditionDescription any
        /// positive script-instruction count fails for them.
        /// </summary>
        private static int GetMaxScriptInstrCount(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK_M:
                case PPKType.PPK_E:
                    return 200;
                case PPKType.PPK_E_9:
                case PPKType.PPK_T:
                    return 1000;
            }

            return 0;
        }

        /// <summary>
        /// Uses default instead of a trailing return, with the same effect: PPK_E_9, PPK_T and any
        /// unlisted type get 0, so moving to them fails any positive AU count.
        /// </summary>
        private static int GetMaxAUCount(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK:
                case PPKType.PPK_M:
                case PPKType.PPK_E:
                    return 255;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// The products evaluate to 40960 for PPK, 102400 for PPK_M and PPK_E, and 4194304 for
        /// PPK_E_9 and PPK_T, all well within int.
        /// </summary>
        public static int GetMaxCfgSize(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK:
                    return 40 * 1024;
                case PPKType.PPK_M:
                case PPKType.PPK_E:
                    return 100 * 1024;
                case PPKType.PPK_E_9:
                case PPKType.PPK_T:
                    return 4 * 1024 * 1024;
            }

            return 0;
        }
        
        public static int GetMaxNetDeviceCount(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK:
                case PPKType.PPK_M:
                case PPKType.PPK_E:
                    return 31;
                case PPKType.PPK_E_9:
                case PPKType.PPK_T:
                    return 127;
            }

            return 0;
        }
        
        public static int GetMaxKa2DeviceCount(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK_M:
                    return 8;
                case PPKType.PPK:
                case PPKType.PPK_E:
                    return 2;
                case PPKType.PPK_E_9:
                case PPKType.PPK_T:
                    return 127;
            }

            return 0;
        }

        /// <summary>
        /// Area limits differ between PPK_E_9 (4096) and PPK_T (2048), whereas several other tables
        /// give both types the same value.
        /// </summary>
        public static int GetMaxAreaCount(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK_M:
                    return 300;
                case PPKType.PPK:
                case PPKType.PPK_E:
                    return 128;
                case PPKType.PPK_E_9:
                    return 4096;
                case PPKType.PPK_T:
                    return 2048;
            }

            return 0;
        }
        
        /// <summary>
        /// PPK and PPK_E share 1600 through separate cases; 32 * 1024 evaluates to 32768.
        /// </summary>
        public static int GetMaxNodeCount(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK:
                    return 1600;
                case PPKType.PPK_M:
                    return 5000;
                case PPKType.PPK_E:
                    return 1600;
                case PPKType.PPK_E_9:
                case PPKType.PPK_T:
                    return 32 * 1024;
            }

            return 0;
        }

        public static int GetMaxUserCount(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK:
                    return 100;
                case PPKType.PPK_M:
                case PPKType.PPK_E:
                    return 5000;
                case PPKType.PPK_E_9:
                case PPKType.PPK_T:
                    return 50000;
            }

            return 0;
        }

        /// <summary>
        /// File limits also split PPK_E_9 (10000) from PPK_T (3072).
        /// </summary>
        public static int GetMaxFileCount(PPKType version)
        {
            switch (version)
            {
                case PPKType.PPK:
                    return 130;
                case PPKType.PPK_M:
                case PPKType.PPK_E:
                    return 365;
                case PPKType.PPK_E_9:
                    return 10000;
                case PPKType.PPK_T:
                    return 3072;
            }

            return 0;
        }
    }
}
