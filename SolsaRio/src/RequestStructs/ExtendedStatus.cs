/*
 * Interprets a status block as packed bit fields. Byte 0 holds two-bit state fields, byte 1 holds
 * the bypass state and single-bit flags, and bytes 2–3, when present, hold a 16-bit error code.
 * Every property reads and writes the Data array directly. Setters therefore change the array
 * passed to the constructor, and each access needs Data to be long enough for the byte it touches.
 */
using System;
using SolsaRio;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace RequestStructs
{
    public class ExtendedStatus
    {
        private readonly byte rzrv;

        public FireState FireState
        {
            // The offset and width passed to Utils.GetBits place FireState in bits 0–1 of byte 0;
            // AlarmState and TroubleState follow at offsets 2 and 4.
            get => (FireState)Utils.GetBits(Data[0], 0, 2);
            set => Data[0] = Utils.SetBits(Data[0], 0, (byte)value, 2);
        }

        public EXTINGUISHINGSTATE ExtinguichingState
        {
            get => (EXTINGUISHINGSTATE)Utils.GetBits(Data[0], 6, 2);
            set => Data[0] = Utils.SetBits(Data[0], 6, (byte)value, 2);
         }

        public AlarmState AlarmState
        {
            get => (AlarmState)Utils.GetBits(Data[0], 2, 2);
            set => Data[0] = Utils.SetBits(Data[0], 2, (byte)value, 2);
        }

        public TroubleState TroubleState
        {
            get => (TroubleState)Utils.GetBits(Data[0], 4, 2);
            set => Data[0] = Utils.SetBits(Data[0], 4, (byte)value, 2);
        }

        public AccessPointState APState
        {
            get => (AccessPointState)Utils.GetBits(Data[0], 6, 2);
            set => Data[0] = Utils.SetBits(Data[0], 6, (byte)value, 2);
        }

        public BypassState Bypass
        {
            // Byte 1 starts with the two-bit bypass state at offset 0, and the boolean flags use
            // single bits 2 through 7.
            get => (BypassState)Utils.GetBits(Data[1], 0, 2);
            set => Data[1] = Utils.SetBits(Data[1], 0, (byte)value, 2);
        }

        public bool Wait
        {
            get => Utils.GetBit(Data[1], 2);
            set => Data[1] = Utils.SetBit(Data[1], 2, value);
        }

        public bool NotReady
        {
            get => Utils.GetBit(Data[1], 3);
            set => Data[1] = Utils.SetBit(Data[1], 3, value);
        }

        public bool Tampered
        {
            get => Utils.GetBit(Data[1], 4);
            set => Data[1] = Utils.SetBit(Data[1], 4, value);
        }

        public bool AlarmEnabled
        {
            get => Utils.GetBit(Data[1], 5);
            set => Data[1] = Utils.SetBit(Data[1], 5, value);
        }

        public bool AutomaticsOn
        {
            get => Utils.GetBit(Data[1], 6);
            set => Data[1] = Utils.SetBit(Data[1], 6, value);
        }

        public bool OnOff
        {
            get => Utils.GetBit(Data[1], 6);
            set => Data[1] = Utils.SetBit(Data[1], 6, value);
        }

        public bool ErrorStatus
        {
            get => Utils.GetBit(Data[1], 7);
            set => Data[1] = Utils.SetBit(Data[1], 7, value);
        }

        public ERRORCODE StatusCode
        {
            get
            {
                // Data of length 2, as built by LogEvent and RequestedStatus, returns
                // CODE_NOT_USED here. With 3 bytes the ToUInt16 read at offset 2 runs past the end
                // and throws, and the catch also yields CODE_NOT_USED, so a code is read only from
                // 4 or more bytes.
                if (Data.Length > 2)
                {
                    var res = ERRORCODE.CODE_NOT_USED;
                    try
                    {
                        res = (ERRORCODE)BitConverter.ToUInt16(Data, 2);
                    }
                    catch (Exception)
                    {
                        res = ERRORCODE.CODE_NOT_USED;
                    }
                    return res;
                }
                else
                    return ERRORCODE.CODE_NOT_USED;
            }
        }

        public static readonly int STATUSLENGTH = 2;

        public byte[] Data { get; }

        public ExtendedStatus(byte[] data)
        {
            Data = data;
        }
    }
}
