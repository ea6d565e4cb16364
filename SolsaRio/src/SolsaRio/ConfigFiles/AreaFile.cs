/*
 * Converts an area and its linked objects between an Area object and a data file. The byte-array
 * constructor parses the bytes that the FileData setter stored and rebuilds the Area and its TCO
 * list from them. The FileData getter always rebuilds the bytes from ConfigObject through
 * getDataByFields rather than returning stored bytes. The layout is a header, a TCO count, a table
 * of two-byte offsets and one name-plus-data record per TCO. The header holds the size, the name
 * length, the name and the area body.
 */
using System;
using System.Collections.Generic;
using SolsaRio.Configurations.Areas;
using SolsaRio.Data;
using SolsaRio.SNIDs;
using SolsaRio.Utils;
using SolsaRio.Configurations;

namespace SolsaRio.ConfigFiles
{
    public sealed class AreaFile : AbstractFile<Area>
    {
        private static List<Area> _areas = new List<Area>();

        public override FileType FileType
        {
            get
            {
                return FileType.FILE_TYPE_DATA;
            }
        }

        public override ushort FileHID
        {
            get { return 0x4000;}
        }

        public override ushort FileVersion
        {
            get
            {
                return 3;
            }
        }

        public override string Description => "Область: " + ConfigObject.Name;

        public AreaFile(Area area, IEnumerable<TCO> tcos) : base(area)
        {
            // The area identifier doubles as the file ID.
            FileID = (Enums.FileIDS) area.AreaID;
        }

        public AreaFile(byte[] data) : base(data)
        {
            // parse reads _fileData, which only the FileData setter fills. If nothing usable was
            // stored there, parse returns early and ConfigObject is not replaced.
            parse();
        }


        private byte[] _fileData;
        public override byte[] FileData
        {
            get
            {
                return getDataByFields();
            }
            set
            {
                _fileData = value;
            }
        }


        private void parse()
        {
            // The two-byte header size and the name length byte must be present before anything
            // else can be read.
            if(_fileData == null || _fileData.Length < 3)
                return;

            byte[] arrInFile = _fileData;
            ushort headerSize = BitConverter.ToUInt16(arrInFile, 0);
            byte nameLength = arrInFile[2];
            // The name block is the two-byte size field, the length byte and the name itself; a
            // 5-character name gives 2 + 5 + 1 = 8, so the area body starts at byte 8.
            ushort gateSize = (ushort)(2 + nameLength + 1);

            // The header must cover the name block and leave room for the two-byte TCO count that
            // follows it; otherwise nothing is parsed.
            if (headerSize < gateSize || headerSize + 2 > arrInFile.Length)
                return;

            //Находим размер тела шлюза (для будущей области)
            byte[] areaData = new byte[headerSize - gateSize];
            // With headerSize 20 and gateSize 8, the body is bytes 8 to 19, which is 12 bytes.
            Array.Copy(arrInFile, gateSize, areaData, 0, areaData.Length);

            Area area = new Area(areaData);
            // The SNID is built from the file ID rather than read from the body.
            area.ObjSNID = new SNID(0, (ushort)FileID);
            area.Name = Utils.Utils.GetName(arrInFile, 2);
            ConfigObject = area;

            //gate header
            ushort tcoQnt = BitConverter.ToUInt16(arrInFile, headerSize);
            // From here on, headerSize points at the first entry of the offset table, just past
            // the TCO count.
            headerSize += 2; //gateHeadSize change
            // Each table entry is a two-byte absolute position in the file. Any entry or record
            // that runs past the end stops the loop, and the TCOs already added are kept.
            for (int i = 0; i < tcoQnt; i++)
            {
                int offsetPos = headerSize + i * 2;
                if (offsetPos + 2 > arrInFile.Length)
                    break;

                ushort offset = BitConverter.ToUInt16(arrInFile, offsetPos);
                if (offset >= arrInFile.Length)
                    break;

                // A record starts with a one-byte name length, then the name, then the identifier
                // and its data.
                byte tcoNameLength = arrInFile[offset];
                offset++;

                // The name and at least four bytes for the identifier must fit in the file.
                if (offset + tcoNameLength + 4 > arrInFile.Length)
                    break;

                var tcoName = "";
                if (tcoNameLength > 0)
                    tcoName = Utils.Utils.GetName(arrInFile, offset, tcoNameLength);

                offset += tcoNameLength;
                SNID tcoId = new SNID(arrInFile, offset);

                // Identifiers 0x4001 to 0x4FFF become nested areas. 0x4000 itself fails the strict
                // lower bound and falls through to the last branch.
                if (0x4000 < tcoId.ID && tcoId.ID <= 0x4fff)
                {
                    byte[] tcoData = new byte[AreaLink.DATALENGTH];
                    Array.Clear(tcoData, 0, AreaLink.DATALENGTH);

                    if (offset + tcoData.Length - 4 > arrInFile.Length)
                        break;

                    // The buffer is AreaLink.DATALENGTH long, but only DATALENGTH - 4 bytes are
                    // copied from the record, so the trailing four stay zero.
                    Array.Copy(arrInFile, offset, tcoData, 0, tcoData.Length - 4);
                    
                    area.AddTCO(new AreaLink(new Area(tcoData), tcoData));
                }
                else if (0x3001 <= tcoId.ID && tcoId.ID <= 0x37FF)
                {
                    byte[] tcoData = new byte[12];
                    if (offset + tcoData.Length > arrInFile.Length)
                        break;

                    Array.Copy(arrInFile, offset, tcoData, 0, tcoData.Length);

                    area.AddTCO(new ScriptLink(tcoData, ""));
                }
                else if (tcoId.ID == 0x1700)
                {
                    byte[] tcoData = new byte[12];
                    if (offset + tcoData.Length > arrInFile.Length)
                        break;

                    Array.Copy(arrInFile, offset, tcoData, 0, tcoData.Length);

                    area.AddTCO(new TCO(tcoData));
                }
                else
                {
                    byte[] tcoData = new byte[12];
                    if (offset + tcoData.Length > arrInFile.Length)
                        break;

                    Array.Copy(arrInFile, offset, tcoData, 0, tcoData.Length);
                    area.AddTCO(new TCO(tcoData, tcoName));
                }
            }
        }

        /// <summary>
        /// Builds the layout that parse reads: size field, name, area body, TCO count, offset
        /// table, then each TCO's name and data.
        /// </summary>
        private byte[] getDataByFields()
        {
            List<byte> res = new List<byte>();

            byte[] nameBytes = Utils.Utils.SetName(ConfigObject.Name, true);
            res.AddRange(nameBytes);

            byte[] areaData = new byte[ConfigObject.GetData().Length];
            Array.Copy(ConfigObject.GetData(), 0, areaData, 0, areaData.Length);
            res.AddRange(areaData);

            // The size is inserted last so that it can count itself: if the name bytes and body
            // total 17 bytes, the field holds 19.
            res.InsertRange(0, BitConverter.GetBytes((ushort) (res.Count + 2)));
            res.AddRange(BitConverter.GetBytes((ushort) ConfigObject.TcoCount));

            // Смещения на каждое ТСО
            byte[] offsets = new byte[ConfigObject.TcoCount * 2];
            // The table goes in at this position only after the records are appended, because its
            // entries depend on where each record lands.
            int offsetDataInsertPos = res.Count;

            int i = 0;
            foreach (TCO tco in ConfigObject.TCOs)
            {
                // Each offset adds the table length because the table is inserted in front of the
                // records afterwards. For example, with 21 bytes so far and two TCOs, the first
                // record is recorded at 21 + 4 = 25.
                BitConverter.GetBytes((ushort) (res.Count + offsets.Length)).CopyTo(offsets, (i * 2));
                i++;

                res.AddRange(Utils.Utils.SetName(tco.Name, true));
                res.AddRange(tco.GetData());
            }

            res.InsertRange(offsetDataInsertPos, offsets);
            
            return res.ToArray();
        }
    }
}
