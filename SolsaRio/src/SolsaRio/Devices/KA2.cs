/*
 * Serializes the KA2 device: after the header come eight bytes of AI settings, a two-byte format
 * version, a two-byte offset of the second wire's data, then the first and second wire settings.
 * The byte constructor first creates default objects and then parses that layout with load, so any
 * section the array lacks stays a default object. SaveWireSettings rebuilds the whole array from
 * the current settings objects and assigns it to Data, which is how edits to those objects are
 * copied back into the bytes.
 */
using System;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace SolsaRio.Devices
{
    public sealed class KA2 : NetDevice
    {
        private const int DATALENGTH = 12;
        private const ushort _wires_version = 1;

        #region properties

        public AISettings AISettings { get; set; }

        public WireSettings WireSetting1 { get; set; }

        public WireSettings WireSetting2 { get; set; }

        public override NetDevType Type => NetDevType.KA2;
        #endregion



        #region public
        public KA2() : base(DATALENGTH)
        {
            setDefault();
        }

        public KA2(byte[] data) : base(data)
        {
            setDefault();
            load();
        }

        private void setDefault()
        {
            AISettings = new AISettings();
            WireSetting1 = new WireSettings();
            WireSetting2 = new WireSettings();
        }
        


        public void SaveWireSettings()
        {
            var data = new byte[getDataLength()];
            var i = 0; // position in @data
            Array.Copy(Data, 0, data, i, NetDevice.HeaderSize);
            i += NetDevice.HeaderSize;
            Array.Copy(AISettings.GetData(), 0, data, i, 8);
            i += 8;
            var b = BitConverter.GetBytes(_wires_version);
            b.CopyTo(data, i);
            i += 2;

            i += 2; // size pos

            // Offset of the second wire block, counted from the start of the array. It stays 0
            // when there is no second block, and load reads 0 as absent. For example, with a
            // 10-byte first block it is the header size plus 22.
            ushort wire2DataPos = 0;
            if (WireSetting2?.GetData() != null)
                wire2DataPos = (ushort)(i + (WireSetting1?.GetData().Length ?? 0));
            b = BitConverter.GetBytes(wire2DataPos);
            // Written into the two-byte slot skipped just above, at i - 2.
            b.CopyTo(data, i - 2);

            if (WireSetting1?.GetData() != null)
            {
                Array.Copy(WireSetting1.GetData(), 0, data, i, WireSetting1.GetData().Length);
                i += WireSetting1.GetData().Length;
            }

            if (WireSetting2 != null && WireSetting2.GetData() != null)
            {
                Array.Copy(WireSetting2.GetData(), 0, data, i, WireSetting2.GetData().Length);
                i += WireSetting2.GetData().Length;
            }

            Data = data;
        }

        private int getDataLength()
        {
            // Must equal the number of bytes SaveWireSettings writes, so the copies fill the new
            // array exactly.
            return HeaderSize + 8 + 2 + 2 + (WireSetting1?.GetData()?.Length ?? 0) + (WireSetting2?.GetData()?.Length ?? 0);
        }
        #endregion

        #region private
        private void load()
        {
            // The AI settings are read from the fixed offset 4.
            var dpos = 4; // позиция данных в массиве
            var data = new byte[8]; // data для AI настроек
            Array.Copy(Data, dpos, data, 0, data.Length);
            AISettings = new AISettings(data);
            dpos += data.Length;

            // An array that ends after the AI settings keeps the default wire settings set by
            // setDefault.
            if (Data.Length <= dpos) return;
            var version = BitConverter.ToUInt16(Data, dpos);
            dpos += 2;
            var wire2dataPos = BitConverter.ToUInt16(Data, dpos);
            dpos += 2;

            if (Data.Length <= dpos) return;

            if (wire2dataPos != 0)
            {
                // The second block runs from its stored offset to the end of the array. The first
                // block takes the bytes between the offset slot and that offset. For example,
                // length 40, dpos 16 and offset 28 give 12 bytes each.
                data = new byte[Data.Length - wire2dataPos];
                Array.Copy(Data, wire2dataPos, data, 0, data.Length);
                WireSetting2 = new WireSettings(data) { WireNumber = 2 };
            }
            else
                data = new byte[0];

            data = new byte[Data.Length - dpos - data.Length];
            //Wire Settings #1 - data
            Array.Copy(Data, dpos, data, 0, data.Length);
            WireSetting1 = new WireSettings(data) { WireNumber = 1 };
        }


        #endregion
    }
}
