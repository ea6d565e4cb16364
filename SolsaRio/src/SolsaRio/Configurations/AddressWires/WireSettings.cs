/*
 * Converts between the devices on one address wire and a binary image. The image is a 256-entry
 * table of 16-bit offsets followed by the devices' configuration blocks. Entry i belongs to
 * address i, entry 0 is unused, and an offset of 0 means no device. Save builds the image from
 * AUDevices, while the array constructor and SetData parse an image into a new AUDevices list, so
 * the list and Data agree only right after one of those calls.
 */
namespace SolsaRio.Configurations.AddressWires {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AUSettings;
    using Enums;
    using Extensions;
    using Utils;

    public sealed class WireSettings : ConfigObjectBase {
        public const int DATALENGTH = 256 * 2;

        public Byte WireNumber { get; set; }

        public List<SNElement> AUDevices { get; set; } = new List<SNElement>();

        public UInt32 ComplexID { get; set; }

        /// <summary>
        /// Описание отдельных типовых настроек шлейфов
        /// </summary>
        public static readonly String[] PresetsWithoutOff =  {
            "2-изв, НЗ, с контролем",
            "2-изв, НР, с контролем",
            "1-изв, НЗ, с контролем",
            "1-изв, НР, с контролем",
            "N-изв, НЗ, с контролем",
            "N-изв, НР, с контролем",
            "N-изв, НР, НЗ, с контролем",
            "НЗ, без контроля",
            "НР, без контроля",
            "Пользовательский"
        };

        /// <summary>
        /// Описание типовых температур для АВТ
        /// </summary>
        public static readonly String[] ATITemp = { "A1 (60)", "A3 (70)", "B  (80)", "C  (90)", "D  (110)", "Отключен", "Пользовательский" };

        /// <summary>
        /// Создание нового экземпляра класса WireSettings (по умолчанию).
        /// </summary>
        public WireSettings() : base(new Byte[DATALENGTH]) { }

        /// <summary>
        /// Создание нового экземпляра класса WireSettings (по умолчанию) на основе передаваемого обозначения.
        /// </summary>
        /// <param name="wireNumber">Обозначение</param>
        public WireSettings(Byte wireNumber) : base(new Byte[DATALENGTH]) {
            WireNumber = wireNumber;
        }

        /// <summary>
        /// Создание нового экземпляра класса WireSettings на основе передаваемого массива.
        /// </summary>
        /// <param name="data">Массив, на основе которого необходимо создать экземпляр класса</param>
        public WireSettings(Byte[] data) : base(data) {
            getSerialNumbers();
        }

        /// <summary>
        /// AUDevices becomes the caller's list itself, and Data stays a zeroed 512-byte buffer
        /// until Save runs.
        /// </summary>
        public WireSettings(List<SNElement> serialNumbers) : base(new Byte[DATALENGTH]) {
            AUDevices = serialNumbers;
        }

        /// <summary>
        /// Returns false and leaves Data unchanged when Utils.GetDublicates finds any entries in
        /// AUDevices; otherwise it rebuilds Data and returns true.
        /// </summary>
        public Boolean Save() {
            List<Byte> off = new List<Byte>();
            List<Byte> cfg = new List<Byte>();
            // Configuration blocks start right after the 512-byte offset table.
            ushort cfgStart = DATALENGTH;
            off.AddRange(BitConverter.GetBytes((ushort) 0));
            if (Utils.GetDublicates(AUDevices).Any())
                return false;
            
            for (int i = 1; i < 256; i++) {
                SNElement element = AUDevices.Find(e => e.Address == i);
                if (element == null) {
                    off.AddRange(BitConverter.GetBytes((ushort) 0));
                    continue;
                }
                // A device with serial number 0 and type 0 is written as an empty address.
                if (element.SerialNumber == 0 && element.Type == (AUType) 0) {
                    off.AddRange(BitConverter.GetBytes((ushort) 0));
                    continue;
                }
                // For example, if addresses 3 and 7 hold devices with 10-byte and 6-byte blocks,
                // entry 3 gets 512, entry 7 gets 522, and the image is 528 bytes.
                off.AddRange(BitConverter.GetBytes(cfgStart));
                // Packs the low 24 bits of the serial number with the type in the top byte before
                // the block is serialized.
                element.DeviceCFG.SerialNumber = ((element.SerialNumber & 0xFFFFFF) | ((uint) (byte) element.Type << 24));
                byte[] conf = element.DeviceCFG.GetData();
                cfg.AddRange(conf.Take(conf.Length));
                cfgStart += (ushort) conf.Length;
            }
            var data = new Byte[off.Count + cfg.Count];

            if (data.Length != 0) {
                off.CopyTo(data, 0);
                cfg.CopyTo(data, off.Count);
            }
            Data = new Byte[data.Length];
            data.CopyTo(Data, 0);
            return true;
        }

        /// <summary>
        /// Replaces the buffer and parses it again, which assigns a new AUDevices list, so
        /// references to the previous list no longer reflect this object.
        /// </summary>
        public override void SetData(byte[] data) {
            Data = data;
            getSerialNumbers();
        }


        /// <summary>
        /// Returns the type of the first device listed at the address, or 0 when none is.
        /// </summary>
        public AUType GetAddressAnalogTCOType(Byte address) {
            var el = AUDevices.Where(el1 => el1.Address == address).FirstOrDefault();
            if (el != null) 
                return el.Type;
            return 0;
        }

        private static int CalcNeedAdditionCfg(AUType type) => type.GetSize(); 
            
        
        private void clearSerialNumbers() => AUDevices = new List<SNElement>();

        private void getSerialNumbers() {
            clearSerialNumbers();
            if (Data.Length == 0)
                return;
            // Walks table entries 1 to 255. The table is read without a length check, so a
            // non-empty image must hold all 512 bytes of it.
            for (int address = 2; address < DATALENGTH; address+=2) {
                var offset = BitConverter.ToUInt16(Data, address);
                if (offset == 0)
                    continue;//нет устройства по такому адресу
                var data = new Byte[4];
                // An offset with fewer than 4 bytes left ends the whole scan, while a block that
                // lacks only its type-specific tail skips just that address.
                if (Data.Length - offset < 4)
                    break;
                Array.Copy(Data, offset, data, 0, 4);
                var sertype = BitConverter.ToUInt32(data,0);
                var needsize = ((AUType) (sertype >> 24)).GetSize();
                var sndata = new Byte[4+needsize];
                if (offset + 4 + needsize > Data.Length)
                    continue;
                Array.Copy(Data, offset, sndata, 0, 4 + needsize);
                // Table position 6, for instance, yields address 3. The element receives the
                // 4-byte serial word plus the extra bytes its type needs.
                var addr = (Byte) (address / 2);
                AUDevices.Add(new SNElement(Utils.GetSisType(sertype), sndata) { Address = addr, SerialNumber = Utils.GetSerialNumber(sertype) }); 

            }
        }
    }
}
