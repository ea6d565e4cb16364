using System;
using System.Collections.Generic;
using System.Linq;
using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace SolsaRio.Configurations.Areas
{
    /// <summary>
    /// Область. Data is the 16-byte area body: the area SNID (serial 0..3, ID 4..5), then 10
    /// reserved bytes kept as read. The name and the TCO list live in the area file around it.
    /// </summary>
    public class Area : ConfigObjectBase
    {
        #region Constants

        public const int DATALENGTH = 16;

        /// <summary>
        /// ID of area number 0; area N has the ID FIRST_AREA_ID + N.
        /// </summary>
        public const ushort FIRST_AREA_ID = 0x4000;

        #endregion

        #region Private Fields

        private readonly List<TCO> _tcos = new List<TCO>();
        private string _name;

        #endregion

        #region Constructors

        public Area(ushort areaID) : base(new byte[DATALENGTH])
        {
            ObjSNID = new SNID(0, areaID);
        }

        public Area(byte[] data) : base(data)
        {
        }

        #endregion

        #region Properties

        protected override ConfigType ConfigType => ConfigType.ZONE;

        /// <summary>
        /// SNID области; a view over bytes 0..5. Setting it copies the six bytes into Data.
        /// </summary>
        public override SNID ObjSNID
        {
            get => new SNID(Data, 0);
            set => Array.Copy(value.Data, value.Index, Data, 0, SNID.Length);
        }

        /// <summary>
        /// Идентификатор области (он же идентификатор файла области).
        /// </summary>
        public ushort AreaID => ObjSNID.ID;

        /// <summary>
        /// Имя области; an empty name reads as the default "Область N".
        /// </summary>
        public string Name
        {
            get => string.IsNullOrEmpty(_name) ? getDefaultName() : _name;
            set => _name = value;
        }

        /// <summary>
        /// Технические средства области (включая ссылки на области и скрипты).
        /// </summary>
        public IEnumerable<TCO> TCOs => _tcos;

        public int TcoCount => _tcos.Count;

        #endregion

        #region Methods

        public void AddTCO(TCO tco)
        {
            _tcos.Add(tco);
        }

        public void RemoveTCO(TCO tco)
        {
            _tcos.Remove(tco);
        }

        /// <summary>
        /// Есть ли в области объект с указанным идентификатором (e.g. a link to area id).
        /// </summary>
        public bool Exist(ushort id)
        {
            return _tcos.Any(t => t.ID == id);
        }

        public override string ToString()
        {
            return Name;
        }

        private string getDefaultName()
        {
            return "Область " + (AreaID - FIRST_AREA_ID);
        }

        #endregion
    }
}
