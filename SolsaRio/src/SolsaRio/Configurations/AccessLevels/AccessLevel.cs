/*
 * Models one access level: an ID, a deny flag, a list of area rules and a name. These are packed
 * as a two-byte rule count, a name length byte, a flags byte, four bytes per rule and then the
 * name. GetData writes that layout and setData reads it back, so the two must change together. The
 * ID is not part of the layout; FileID derives the file number from it as 0x6000 | ID.
 */
using SolsaRio.Configurations.Areas;
using SolsaRio.Enums;
using SolsaRio.Utils;

using System;
using System.Collections.Generic;
using System.Text;

namespace SolsaRio.Configurations.AccessLevels
{
    public sealed class AccessLevel : ConfigObjectBase
    {
        /// <summary>
        /// Size of the fixed header (count, name length, flags), and also the minimum buffer that
        /// setData will parse.
        /// </summary>
        public const int DATALENGTH = 4;

        //Идентификатор  уровня доступа [1..10]
        public byte ID { get; set; }

        //Статус особенности уровня доступа
        private AL_FLAG Flags { get; set; }

        //Флаг логической функции
        public bool IsDeny
        {
            // Tests only the deny bit; the setter changes only that bit and keeps any other flag
            // bits read from a file.
            get { return (Flags & AL_FLAG.AL_FLAG_DENY) == AL_FLAG.AL_FLAG_DENY; }
            set
            {
                if (value == true)
                    Flags |= AL_FLAG.AL_FLAG_DENY;
                else
                    Flags &= ~AL_FLAG.AL_FLAG_DENY;
            }
        }


        //Правила
        public List<AccessRule> AccessRules { get; private set; } = new List<AccessRule>();

        private string _name;

        public string Name
        {
            get
            {
                // A null or empty name is replaced by the default and cached, so later reads
                // return that default even if ID changes.
                if(string.IsNullOrEmpty( _name))
                    _name = getDefaultName();
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public const ushort FIRST_AL = 0x6000;
        public const ushort LAST_AL = 0x60FF;

        public ushort FileID
        {
            // ID 5 gives 0x6005; every byte ID lands within FIRST_AL to LAST_AL.
            get { return (ushort) (0x6000 | ID); }
        }


        /// <summary>
        /// Starts from a four-byte header of zeros: no rules, no flags and an empty name.
        /// </summary>
        public AccessLevel (byte id) : base (new byte[DATALENGTH])
        {
            ID = id;
        }

        public AccessLevel(byte[] data): base (data)
        {
            setData();
        }

        private string getDefaultName ()
        {
            // ID 0 gets the default-level name; other IDs get a name that carries the number.
            return ID > 0 ? "УД " + ID.ToString() : "УД по умолчанию";
        }

        public override string ToString ()
        {
            return Name;
        }

        private void setData()
        {
            // Buffers shorter than the header are ignored, leaving rules and flags as they were.
            if(Data == null || Data.Length < DATALENGTH) return;

            // Clearing first stops a repeated SetData from appending duplicates of earlier rules.
            AccessRules.Clear();

            var length = BitConverter.ToUInt16(Data, 0);
            var nameLength = Data[2];
            Flags = (AL_FLAG)Data[3];

            // The count field gives the number of four-byte rules after the header; a count of 2
            // covers bytes 4 to 11.
            for (int i = DATALENGTH; i < (DATALENGTH + ((int)length * 4)); i += 4)
            {
                var b2 = new byte[4];
                // A truncated rule stops the loop, and the rules already read are kept.
                if (Data.Length < i + b2.Length)
                    break;
                Array.Copy(Data, i, b2, 0, b2.Length);
                // Rules whose first two bytes fall outside 0x4000 to 0x4FFF are skipped and
                // dropped, so GetData will not write them back.
                var snid = BitConverter.ToUInt16(b2, 0);
                // Only areas
                if (0x4000 <= snid && snid <= 0x4fff)
                {
                    AccessRules.Add(new AccessRule_Area(b2));
                }
            }

            // The name, when present, sits after the rules and is read only if bytes remain there.
            if (nameLength > 0 && DATALENGTH + (length * 4) < Data.Length)
            {
                var nameOffset = DATALENGTH + (length * 4);
                // Takes every remaining byte for the name rather than nameLength bytes.
                Name = Utils.Utils.GetName(Data, nameOffset, Data.Length - nameOffset);
            }
        }


        public override void SetData(byte[] data)
        {
            // base.SetData runs first so that setData parses the new bytes.
            base.SetData(data);
            setData();
        }

        public override byte[] GetData ()
        {
            // Name falls back to its default here, so a level without a set name is written with
            // the default name.
            var name = Utils.Utils.SetName (Name, false);
            var numAreas = AccessRules?.Count ?? 0;

            // Two rules and a six-byte name give 4 + 8 + 6 = 18 bytes, with the name at offset 12.
            var data = new byte[DATALENGTH + numAreas * 4 + name.Length];
            var i = 0;
            BitConverter.GetBytes((ushort) numAreas).CopyTo (data, i);
            i += 2;
            // The name length is stored in one byte, so only its low eight bits are kept.
            data[i] = (byte)name.Length;

            i++;
            data[i] = (byte)Flags;

            i++;
            for (int j = 0; j < numAreas; j++)
            {
                // Each rule goes into its own four-byte slot after the header.
                AccessRules?[j].GetData().CopyTo(data, i + j * 4);
            }

            if (name.Length > 0)
                name.CopyTo(data, i + numAreas * 4);
            return data;
        }
    }
}
