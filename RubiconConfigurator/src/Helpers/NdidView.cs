/*
 * Wraps an NDID for binding and shows its ID shifted down by 0x4000, while AreaID shows the raw
 * stored ID. Writes go straight into the wrapped NDID, so every holder of that object sees them.
 */
using Prism.Mvvm;
using SolsaRio.SNIDs;

namespace RubiconConfigurator.Helpers
{
    public class NdidView : BindableBase
    {
        public NDID Ndid { get; }

        public ushort ID
        {
            get
            {
                // A raw ID of 0 is shown as 0 and not shifted. A raw 0x4005 is shown as 5.
                if (Ndid.ID.Equals(0))
                    return Ndid.ID;

                return (ushort)(Ndid.ID - 0x4000);
            }

            set
            {
                // The offset is added back before storing, so setting 5 stores 0x4005. A value
                // above 0xBFFF wraps in the ushort cast.
                Ndid.ID = (ushort)(value + 0x4000);
                RaisePropertyChanged(nameof(ID));
                // AreaID reads the same field, so it is notified too.
                RaisePropertyChanged(nameof(AreaID));
            }
        }

        public ushort ND
        {
            get { return Ndid.ND; }
            set
            {
                Ndid.ND = value;
                RaisePropertyChanged(nameof(ND));
            }
        }

        public ushort AreaID 
        { 
            get => Ndid.ID;  
        }
        
        public NdidView(NDID ndid)
        {
            Ndid = ndid;
        }
    }
}
