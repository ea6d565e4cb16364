using System;
using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace SolsaRio.Configurations.Areas
{
    /// <summary>
    /// Ссылка на другую область внутри области. The record is a plain 12-byte TCO whose SNID is
    /// the linked area's SNID; DATALENGTH is the area body length the file reader gives the
    /// linked Area, of which the first DATALENGTH - 4 bytes are the stored record.
    /// </summary>
    public sealed class AreaLink : TCO
    {
        public new const int DATALENGTH = Area.DATALENGTH;

        /// <summary>
        /// Связанная область.
        /// </summary>
        public Area Area { get; set; }

        public AreaLink(Area area) : base(TCOType.AREA_LINK)
        {
            Area = area;
            ObjSNID.SerialNumber = area.ObjSNID.SerialNumber;
            ID = area.AreaID;
        }

        /// <summary>
        /// Takes the 12-byte record from the start of data.
        /// </summary>
        public AreaLink(Area area, byte[] data) : base(TCOType.AREA_LINK)
        {
            var record = new byte[TCO.DATALENGTH];
            Array.Copy(data, record, Math.Min(data.Length, record.Length));
            ObjSNID = new SNID(record, 0);
            Area = area;
        }

        public override string GetFirstName()
        {
            return Area?.Name ?? base.GetFirstName();
        }

        public override string ToString()
        {
            return GetFirstName();
        }
    }
}
