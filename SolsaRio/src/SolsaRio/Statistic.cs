/*
 * Collects, for one device type, seven labelled MaxMinObject entries tied to CompareCondition
 * values, with each entry's Max filled in by the constructor.
 */
using SolsaRio.Configurations;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Log;

namespace SolsaRio
{
    public class Statistic
    {
        public PPKType Version { get; }

        /// <summary>
        /// Recomputed from Version on every read.
        /// </summary>
        public string Name => Version.GetString();

        public MaxMinObject Cfg { get; }

        public MaxMinObject Nets { get; }

        public MaxMinObject KA2 { get; }

        public MaxMinObject Area { get; }

        public MaxMinObject File { get; }

        public MaxMinObject Node { get; }

        public MaxMinObject User { get; }

        /// <summary>
        /// AU count and script instructions get no entry, so their limits never appear here, and
        /// for a type GetMax does not list every Max ends up 0. Example: PPK gives Cfg.Max 40960
        /// and KA2.Max 2. The entries are created before the loop so that it sees them all.
        /// </summary>
        public Statistic(PPKType version)
        {
            Cfg = new MaxMinObject {Name = "Размер конфигурации", Condition = CompareCondition.CfgSize};
            Nets = new MaxMinObject {Name = "Число сетевых устройств", Condition = CompareCondition.NetDeviceCount};
            KA2 = new MaxMinObject {Name = "Число устройств КА2/СКАУ01", Condition = CompareCondition.Ka2Count};
            Area = new MaxMinObject {Name = "Число областей", Condition = CompareCondition.AreaCount};
            File = new MaxMinObject {Name = "Число файлов", Condition = CompareCondition.FileCount};
            Node = new MaxMinObject {Name = "Число узлов (тех. средств)", Condition = CompareCondition.NodeCount};
            User = new MaxMinObject {Name = "Кол-во пользователей", Condition = CompareCondition.UserCount};

            Version = version;
            // The limits are those of the panel version, as the version-change check uses them.
            foreach (var item in new[] { Cfg, Nets, KA2, Area, File, Node, User })
                item.Max = RubiconManager.GetMax(version, item.Condition);
        }
    }
}
