using SolsaRio.SNIDs;

namespace SolsaRio
{
    public struct RequestStruct
    {
        /// <summary>
        /// Идентификатор участка. После этого нужно получить идентификатор ПТС
        /// </summary>
        public SNID AreaSNID { get; set; }
        /// <summary>
        /// Идентификатор основной ПТС. После одного из этих параметров необходимо получить окончательный идентификатор, если у ПТС есть подуровни
        /// </summary>
        public SNID TcoSNID { get; set; }
        /// <summary>
        /// По названию выбрать запись. Если имя указано, то все остальные параметры игнорируются
        /// </summary>
        public string Name { get; set; }

        public override string ToString()
        {
            // A non-empty name wins outright, following the rule on Name. Otherwise both IDs are
            // shown as "tech: {TcoSNID}; area: {AreaSNID};".
            if (!string.IsNullOrEmpty(Name)) return Name;
            return string.Format("tech: {0}; area: {1};", TcoSNID, AreaSNID);
        }
    }
}
