/*
 * Exposes a 40-byte general settings block as typed properties, each mapped to a fixed offset in
 * the base Data buffer. The 16-bit times and the fire group ID sit at bytes 0, 2 and 6, and the
 * single-byte modes at 4, 5, 8 and 9. Flag bits are in byte 10, the 32-bit root PIN at 12, and the
 * two 6-byte reader identifiers at 22 and 28. Multi-byte values go through BitConverter, so they
 * use the host's byte order. The default constructor writes preset values; the array constructor
 * takes the bytes as given.
 */
namespace SolsaRio.Configurations.CommonSettings {
    using System;
    using Enums;
    using Utils;
    using SNIDs;

    public class CommonSettings : ConfigObjectBase {
        public const int DATALENGTH = 20 * 2;

        internal const FileIDS FILEID = FileIDS.CommonSettings;

        public CommonSettings() : base(new byte[DATALENGTH]) {
            setDefaultProperties();
        }

        public CommonSettings(byte[] data) : base(data) { }

        public UInt16 BlockingTime {
            get => BitConverter.ToUInt16(Data, 0);
            set {
                // Values above 3600 are clamped, so assigning 5000 stores 3600.
                if (value > 3600)
                    value = 3600;
                BitConverter.GetBytes(value).CopyTo(Data, 0);
            }
        }

        public UInt16 BacklightTime {
            get => BitConverter.ToUInt16(Data, 2);
            set => BitConverter.GetBytes(value).CopyTo(Data, 2);
        }

        public DisplayLight BacklightMode { get => (DisplayLight) Data[4]; set => Data[4] = (byte) value; }

        public Byte AlarmViewMode { get => Data[9]; set => Data[9] = value; }

        public Language CurrentLanguage { get => (Language) Data[5]; set => Data[5] = (byte) value; }

        public UInt16 IDLastSavedFireGroup { get => BitConverter.ToUInt16(Data, 6); set => BitConverter.GetBytes(value).CopyTo(Data, 6); }

        public DisplayLight Contrast { get => (DisplayLight) Data[8]; set => Data[8] = (byte) value; }

        //MCU flags
        public Boolean BeeperIsOff { get => Utils.GetBit(Data[10], (byte) McuFlags.BeeperIsOff); set => Data[10] = Utils.SetBit(Data[10], (byte) McuFlags.BeeperIsOff, value); }

        /// <summary>
        /// Like BeeperIsOff, each flag is the bit of byte 10 at its McuFlags position. The setter
        /// passes the current byte through Utils.SetBit and stores the result back.
        /// </summary>
        public Boolean ReaderLoginIsOff { get => Utils.GetBit(Data[10], (byte) McuFlags.ReaderLoginIsOff); set => Data[10] = Utils.SetBit(Data[10], (byte) McuFlags.ReaderLoginIsOff, value); }

        public Boolean AreasNumIsOff { get => Utils.GetBit(Data[10], (byte) McuFlags.AreasNumIsOff); set => Data[10] = Utils.SetBit(Data[10], (byte) McuFlags.AreasNumIsOff, value); }

        public Boolean LogOnSDCard { get => Utils.GetBit(Data[10], (byte) McuFlags.LogOnSDCard); set => Data[10] = Utils.SetBit(Data[10], (byte) McuFlags.LogOnSDCard, value); }

        public Boolean ViewAllSensorsErrors { get => Utils.GetBit(Data[10], (byte) McuFlags.ViewAllSensorsErrors); set => Data[10] = Utils.SetBit(Data[10], (byte) McuFlags.ViewAllSensorsErrors, value); }

        public UInt32 RootPin { get => BitConverter.ToUInt32(Data, 12); set => BitConverter.GetBytes(value).CopyTo(Data, 12); }

        //  приёмник-считыватель ключей Touch Memory
        public SNID IButtonReader {
            get => new SNID(Data, 22); 
            // Copies 6 bytes starting at value.Index, so the source SNID must have that many bytes
            // from its index onward.
            set {
                Array.Copy(value.Data, value.Index, Data, 22, 6);
            }  
        }

        public SNID WiegandReader {
            get => new SNID(Data, 28); 
            set {
                Array.Copy(value.Data, value.Index, Data, 28, 6);
            }  
        }

        protected override ConfigType ConfigType => ConfigType.PPK;

        /// <summary>
        /// Language, the flag byte, both reader identifiers and the remaining bytes stay zero.
        /// </summary>
        private void setDefaultProperties() {
            BlockingTime = 120;   //2 минуты 
            BacklightTime = 20;  //секунд
            BacklightMode = DisplayLight.DL9;
            Contrast = DisplayLight.DL5;
            IDLastSavedFireGroup = 65535;
            AlarmViewMode = 0;
            RootPin = 777;
        }
    }
}
