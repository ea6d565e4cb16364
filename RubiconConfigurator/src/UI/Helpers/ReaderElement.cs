/*
 * Pairs a display name with a SNID for list controls: ToString shows the name, and equality
 * compares by SNID against either another element or a bare SNID.
 */
using SolsaRio.SNIDs;

namespace RubiconConfigurator.UI.Helpers
{
    class ReaderElement
    {
        public static ReaderElement Empty = new ReaderElement (){ Name = " Нет",  Snid = new SNID(0)  };
        public string Name { get; set; }
        public SNID Snid { get; set; }
        public override bool Equals(object obj)
        {
            if (obj is SNID snid)
                return Snid.Equals(obj);
            return obj is ReaderElement re ? Snid.Equals(re.Snid) : false;
        }
        
        public override string ToString() => Name;
    }
}
