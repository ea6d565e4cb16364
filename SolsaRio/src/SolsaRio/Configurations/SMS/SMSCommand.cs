using System;
using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace SolsaRio.Configurations.SMS
{
    /// <summary>
    /// SMS команда управления. Record: area NDID (0-3), TC NDID (4-7), u16 command code (8-9);
    /// the key word follows the record in the SMS file.
    /// </summary>
    public sealed class SMSCommand
    {
        public const int DATALENGTH = 2 * NDID.DATALENGTH + 2;

        /// <summary>
        /// ID of the area that stands for "any area".
        /// </summary>
        public const ushort ANY_AREA_ID = 0x4000;

        private readonly byte[] _data;

        public SMSCommand() : this(new byte[DATALENGTH], string.Empty)
        {
            Area.ID = ANY_AREA_ID;
        }

        public SMSCommand(byte[] data, string pattern)
        {
            _data = data;
            Pattern = pattern;
            Area = new NDID(_data, 0);
            TC = new NDID(_data, NDID.DATALENGTH);
        }

        /// <summary>
        /// Ключевое слово команды.
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// Область, к которой применяется команда.
        /// </summary>
        public NDID Area { get; }

        /// <summary>
        /// Техническое средство, к которому применяется команда.
        /// </summary>
        public NDID TC { get; }

        public CMDCODE EvCode
        {
            get => (CMDCODE)BitConverter.ToUInt16(_data, 2 * NDID.DATALENGTH);
            set => BitConverter.GetBytes((ushort)value).CopyTo(_data, 2 * NDID.DATALENGTH);
        }

        public byte[] GetData() => _data;
    }
}
