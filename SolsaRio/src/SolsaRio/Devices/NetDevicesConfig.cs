/*
 * Maps the configuration payload of several network device kinds onto the byte array Data
 * inherited from NetDevice, with every field addressed as an offset from HeaderSize. The
 * parameterless constructors hand the base a DATALENGTH, while the byte[] constructors hand it
 * received bytes. SKSHS01, SKSHS16, SKUP and TI expose properties that read and write Data
 * directly, so each assignment lands in the buffer at once. The relay devices instead copy the
 * bytes into arrays of observable relay objects with LoadRelays, and edits to those objects reach
 * Data only when SaveRelays is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace SolsaRio.Devices
{
    #region Выход реле

    /// <summary>
    /// Конфигурация выхода реле
    /// </summary>
    public sealed class SKIU01 : NetDevice
    {
        #region Const

        /// <summary>
        /// Длинна данных конфигурации
        /// </summary>
        private const int DATALENGTH = 8;
        /// <summary>
        /// Максимальное кол-во реле
        /// </summary>
        public const Int32 SKIU_RELAYS_MAX_NUM = 4;
        #endregion

        #region SKIU_RELAYS_Access

        /// <summary>
        /// Four relay objects, assigned only by CreateArray; relay i occupies bytes HeaderSize + 2i
        /// (High) and HeaderSize + 2i + 1 (Low), so the four pairs fill the 8-byte payload.
        /// </summary>
        public SKIU01Relay[] SKIURelays { get; private set; }
        #endregion

        #region NetDevice Override

        public override NetDevType Type => NetDevType.SKIU01;
        #endregion

        #region Конструкторы

        public SKIU01(byte[] data) : base(data)
        {
            setDefaultProperties();
        }
        public SKIU01() : base(DATALENGTH)
        {
            setDefaultProperties();
        }
        /// <summary>
        /// Order matters: CreateArray must run first, because LoadRelays writes into the existing
        /// relay objects and would throw NullReferenceException on a null array. The relay
        /// constructor defaults (High 0xFF, Low 0x00) are then overwritten at once by what Data
        /// holds.
        /// </summary>
        private void setDefaultProperties()
        {
            CreateArray();
            LoadRelays();
        }
        #endregion

        #region Функции
        /// <summary>
        /// Выгрузить изменения в данные
        /// </summary>
        public void SaveRelays()
        {
            // Writes relay i to HeaderSize + 2i and + 2i + 1, e.g. relay 3 lands at HeaderSize + 6
            // and + 7, the last two payload bytes.
            if (SKIURelays == null) { return; }
            for (int i = 0; i < SKIURelays.Length; i++)
            {
                Data[HeaderSize + i * 2] = SKIURelays[i].High;
                Data[HeaderSize + i * 2 + 1] = SKIURelays[i].Low;
            }
        }
        /// <summary>
        /// Создание объектов для конфигурирования сетевого устройства
        /// </summary>
        private void CreateArray()
        {
            SKIURelays = new SKIU01Relay[SKIU_RELAYS_MAX_NUM];
            for (Int32 i = 0; i < SKIU_RELAYS_MAX_NUM; i++)
                SKIURelays[i] = new SKIU01Relay() { Number = i + 1 };
        }
        /// <summary>
        /// Загрузка данных в объект для конфигурирования сетевого устройства
        /// </summary>
        public void LoadRelays()
        {
            // Walks the payload in pairs and maps each pair back to its relay by (i - HeaderSize)
            // / 2: with i = HeaderSize + 4 the pair goes to relay 2. This is the exact inverse of
            // SaveRelays.
            for (int i = HeaderSize; i < HeaderSize + DATALENGTH; i += 2)
            {
                SKIURelays[(i - HeaderSize) / 2].High = Data[i];
                SKIURelays[(i - HeaderSize) / 2].Low = Data[i + 1];
            }
        }

        #endregion
    }

    /// <summary>
    /// High/Low byte pair for one relay output; every setter raises a change notification through
    /// ObservableObject's OnPropertyChanged, so bound views update when LoadRelays overwrites
    /// values.
    /// </summary>
    public class SKIU01Relay : ObservableObject
    {
        #region Private declaration

        private int _number;
        private byte _high;
        private byte _low;

        #endregion

        #region Constructor(s)
        /// <summary>
        /// SKIU01, SKIU02 and the byte[] SKIU06 constructor replace these defaults with LoadRelays;
        /// only the parameterless SKIU06 constructor keeps them.
        /// </summary>
        public SKIU01Relay()
        {
            High = 0xFF;
            Low = 0x00;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// 1-based position assigned by CreateArray (i + 1); it is not stored in Data.
        /// </summary>
        public Int32 Number
        {
            get => _number;

            set
            {
                _number = value;
                OnPropertyChanged("Number");
            }
        }
        public byte High
        {
            get => _high;

            set
            {
                _high = value;
                OnPropertyChanged("High");
            }
        }
        public byte Low
        {
            get => _low;

            set
            {
                _low = value;
                OnPropertyChanged("Low");
            }
        }

        #endregion

        #region Public redefinition(s) override

        /// <summary>
        /// Shows both bytes in decimal, e.g. High 255 and Low 0 give "255/0".
        /// </summary>
        public override string ToString() => $"{High}/{Low}";

        #endregion
    }

    #endregion


    #region Выход реле 4 выхода

    /// <summary>
    /// Конфигурация выхода реле
    /// </summary>
    public sealed class SKIU02 : NetDevice
    {
        #region Const

        /// <summary>
        /// Длинна данных конфигурации
        /// </summary>
        private const int DATALENGTH = 12;
        /// <summary>
        /// Максимальное кол-во реле
        /// </summary>
        public const Int32 SKIU_RELAYS_MAX_NUM = 4;
        #endregion

        #region NetDevice Overrive

        public override NetDevType Type => NetDevType.SKIU02;
        #endregion

        #region Constructors

        public SKIU02() : base(DATALENGTH)
        {
            setDefaultProperties();
        }

        public SKIU02(byte[] data) : base(data)
        {
            setDefaultProperties();
        }
        #endregion

        #region SKIU_RELAYS_Access

        /// <summary>
        /// Four relay objects: bytes HeaderSize..+7 hold their High/Low pairs and bytes HeaderSize
        /// + 8..+11 hold one parameter byte per relay, filling the 12-byte payload.
        /// </summary>
        public SKIU02Relay[] SKIURelays { get; private set; }
        #endregion

        #region Functions

        /// <summary>
        /// CreateArray must precede LoadRelays, which fills the existing objects rather than
        /// creating them.
        /// </summary>
        private void setDefaultProperties()
        {
            CreateArray();
            LoadRelays();
        }

        /// <summary>
        /// Выгрузить изменения в данные
        /// </summary>
        public void SaveRelays()
        {
            if (SKIURelays == null) { return; }
            // First pass writes the High/Low pairs exactly as SKIU01 does; second pass updates
            // each relay's parameter byte at HeaderSize + 8 + i.
            int dataStart = HeaderSize;
            for (int i = 0; i < SKIURelays.Length; i++)
            {
                Data[dataStart + i * 2] = SKIURelays[i].High;
                Data[dataStart + i * 2 + 1] = SKIURelays[i].Low;
            }
            for (int i = 0; i < SKIURelays.Length; i++)
            {
                // Each parameter byte is read from Data and passed through the Utils bit helpers,
                // so it is updated rather than rebuilt from zero. StateConnLost goes in at
                // position 0 with a count of 2, and the control flags are stored inverted:
                // ShortControl true clears bit 2, BreakControl true clears bit 3.
                Data[dataStart + 8 + i] = Utils.Utils.SetBits(Data[dataStart + 8 + i], 0, SKIURelays[i].StateConnLost, 2);
                Data[dataStart + 8 + i] = Utils.Utils.SetBit(Data[dataStart + 8 + i], 2, !SKIURelays[i].ShortControl);
                Data[dataStart + 8 + i] = Utils.Utils.SetBit(Data[dataStart + 8 + i], 3, !SKIURelays[i].BreakControl);
            }
        }

        /// <summary>
        /// Создание объектов для конфигурирования сетевого устройства
        /// </summary>
        private void CreateArray()
        {
            SKIURelays = new SKIU02Relay[SKIU_RELAYS_MAX_NUM];
            for (Int32 i = 0; i < SKIU_RELAYS_MAX_NUM; i++)
                SKIURelays[i] = new SKIU02Relay() { Number = i + 1 };
        }

        /// <summary>
        /// Загрузка данных в объект для конфигурирования сетевого устройства
        /// </summary>
        public void LoadRelays()
        {
            // состояния реле
            for (int i = HeaderSize; i < HeaderSize + DATALENGTH - 4; i += 2)
            {
                // Same pairing as SKIU01; the bound HeaderSize + DATALENGTH - 4 stops after the
                // first 8 payload bytes, leaving the last 4 for parameters.
                SKIURelays[(i - HeaderSize) / 2].High = Data[i];
                SKIURelays[(i - HeaderSize) / 2].Low = Data[i + 1];
            }
            // k counts relays while i walks the 4 parameter bytes, so byte HeaderSize + 8 + k
            // belongs to relay k.
            var k = 0;
            // параметры выходов
            for (int i = HeaderSize + 8; i < HeaderSize + DATALENGTH; i += 1)
            {
                SKIURelays[k].StateConnLost = Utils.Utils.GetBits(Data[i], 0, 2);
                // Inverted on load to match SaveRelays: a clear bit reads as true.
                SKIURelays[k].ShortControl = !Utils.Utils.GetBit(Data[i], 2);
                SKIURelays[k].BreakControl = !Utils.Utils.GetBit(Data[i], 3);
                k++;
            }
        }

        #endregion
    }

    /// <summary>
    /// Adds the per-relay parameter fields to the High/Low pair; the base constructor supplies the
    /// 0xFF/0x00 defaults, while the three new fields start at 0 and false.
    /// </summary>
    public class SKIU02Relay : SKIU01Relay
    {
        #region Private declaration

        private byte _stateConnLost;
        private bool _shortControl;
        private bool _breakControl;

        #endregion

        #region Constructor(s)

        public SKIU02Relay() : base()
        {
            
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Raw StateConnLost value; SKIU06 masks it with &amp; 3 on load, so only 0..3 come back
        /// unchanged there.
        /// </summary>
        public byte StateConnLost
        {
            get => _stateConnLost;

            set
            {
                _stateConnLost = value;
                OnPropertyChanged("StateConnLost");
            }
        }
        public bool ShortControl
        {
            get => _shortControl;

            set
            {
                _shortControl = value;
                OnPropertyChanged("ShortControl");
            }
        }
        public bool BreakControl
        {
            get => _breakControl;

            set
            {
                _breakControl = value;
                OnPropertyChanged("BreakControl");
            }
        }

        #endregion

        #region Public redefinition(s) override

        /// <summary>
        /// Shows the parameter fields instead of High/Low, e.g. "2/True/False".
        /// </summary>
        public override string ToString() => $"{StateConnLost}/{ShortControl}/{BreakControl}";

        #endregion
    }
    #endregion


    #region Выход реле 4 выхода +вход + аналого

    /// <summary>
    /// Конфигурация выхода реле
    /// </summary>
    public sealed class SKIU06 : NetDevice
    {
        #region Const

        /// <summary>
        /// Длинна данных конфигурации
        /// </summary>
        private const int DATALENGTH = 34;
        /// <summary>
        /// Максимальное кол-во реле
        /// </summary>
        public const Int32 SKIU_RELAYS_MAX_NUM = 6;
        /// <summary>
        /// Максимальное кол-во датчиков
        /// </summary>
        public const Int32 SKIU_INPUTS_MAX_NUM = 4;
        /// <summary>
        /// Максимальное кол-во датчиков напряжения
        /// </summary>
        public const Int32 SKIU_VOLTAGES_MAX_NUM = 6;
        #endregion

        #region NetDevice Override

        public override NetDevType Type => NetDevType.SKIU06;

        /// <summary>
        /// Six voltage settings, each a little-endian 16-bit value in the payload's last 12 bytes,
        /// HeaderSize + 22..+33.
        /// </summary>
        public SKIU06VoltageConfig[] SKIU06Voltage { get; private set; }

        /// <summary>
        /// Six relays: relays 0..3 keep their High/Low pairs at HeaderSize + 0..7, relays 4 and 5
        /// at HeaderSize + 18..21, and all six have a parameter byte at HeaderSize + 8..13.
        /// </summary>
        public SKIURelayConfig[] SKIURelays { get; private set; }

        /// <summary>
        /// Four input type bytes at HeaderSize + 14..17, between the parameter bytes and the pairs
        /// of relays 4 and 5.
        /// </summary>
        public SKIU06InputConfig[] SKIU06InputsType { get; private set; }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Only creates the objects with their defaults (relay 0xFF/0x00, voltage 10, input type
        /// 7); unlike the byte[] constructor it does not call LoadRelays, so these object values
        /// differ from Data until SaveRelays copies them in.
        /// </summary>
        public SKIU06() : base(DATALENGTH)
        {
            // выходы реле
            createArray();
        }

        public SKIU06(byte[] data) : base(data)
        {
            // выходы реле
            createArray();
            LoadRelays();
        }
        /// <summary>
        /// LoadRelays and SaveRelays index these arrays without checks, so they must exist first;
        /// the relay and voltage arrays both get six entries here.
        /// </summary>
        private void createArray()
        {
            SKIURelays = new SKIURelayConfig[SKIU_RELAYS_MAX_NUM];
            SKIU06Voltage = new SKIU06VoltageConfig[SKIU_RELAYS_MAX_NUM];
            for (int i = 0; i < SKIU_RELAYS_MAX_NUM; i++)
            {
                SKIURelays[i] = new SKIURelayConfig();
                SKIU06Voltage[i] = new SKIU06VoltageConfig();
            }
            SKIU06InputsType = new SKIU06InputConfig[SKIU_INPUTS_MAX_NUM];
            for (int i = 0; i < SKIU_INPUTS_MAX_NUM; i++)
                SKIU06InputsType[i] = new SKIU06InputConfig();

        }
        #endregion

        #region Функции
        /// <summary>
        /// Выгрузить изменения в данные
        /// </summary>
        public void SaveRelays()
        {
            if (SKIURelays == null) { return; }
            // dataStart is a running cursor, so the write order below fixes the byte layout and
            // must stay in step with LoadRelays; the pass ends at HeaderSize + 34, i.e. DATALENGTH
            // bytes.
            int dataStart = HeaderSize;
            // Length - 2 limits this pass to relays 0..3 (bytes 0..7); relays 4 and 5 follow the
            // input types.
            for (int i = 0; i < SKIURelays.Length - 2; i++)
            {
                Data[dataStart] = SKIURelays[i].High;
                dataStart++;
                Data[dataStart] = SKIURelays[i].Low;
                dataStart++;
            }
            foreach (var t in SKIURelays)
            {
                // Keeps the upper nibble of the current byte and rebuilds the lower one by
                // addition: StateConnLost, plus 0x04 when ShortControl is false, plus 0x08 when
                // BreakControl is false. Example: existing 0xA7, StateConnLost 2, ShortControl
                // true, BreakControl false gives 0xA0 + 2 + 0 + 8 = 0xAA.
                byte temp = t.StateConnLost;
                byte sum = Data[dataStart];
                sum &= 0xF0;
                sum += temp;
                temp = (byte)((t.ShortControl == false) ? 0x04 : 0x00);
                sum += temp;
                temp = (byte)((t.BreakControl == false) ? 0x08 : 0x00);
                sum += temp;
                Data[dataStart] = sum;
                dataStart++;
            }
            foreach (var t in SKIU06InputsType)
            {
                // One raw type byte per input, at HeaderSize + 14..17.
                Data[dataStart] = t.Type;
                dataStart++;
            }
            // Starts at relay 4, so the pairs of relays 4 and 5 land at HeaderSize + 18..21.
            for (int i = 4; i < SKIURelays.Length; i++)
            {
                Data[dataStart] = SKIURelays[i].High;
                dataStart++;
                Data[dataStart] = SKIURelays[i].Low;
                dataStart++;
            }
            foreach (var t in SKIU06Voltage)
            {
                if (t.Value > 65535)
                    t.Value = 65535;
                // Low byte first: 1000 (0x03E8) is written as 0xE8 then 0x03.
                Data[dataStart] = (byte)t.Value;
                dataStart++;
                Data[dataStart] = (byte)(t.Value >> 8);
                dataStart++;
            }
        }

        /// <summary>
        /// Загрузка данных в объект для конфигурирования сетевого устройства
        /// </summary>
        public void LoadRelays()
        {
            // Reads with the same cursor order as SaveRelays; a change to the order in one method
            // must be made in the other.
            int dataStart = HeaderSize;
            // состояния реле
            for (int i = 0; i < SKIURelays.Length -2; i++)
            {
                SKIURelays[i].High = Data[dataStart];
                dataStart++;
                SKIURelays[i].Low = Data[dataStart];
                dataStart++;
            }
            // параметры реле
            foreach (var t in SKIURelays)
            {
                // & 3 keeps bits 0..1 and the flag bits are inverted, e.g. byte 0x09 gives
                // StateConnLost 1, ShortControl true, BreakControl false.
                t.StateConnLost = (byte)(Data[dataStart] & 3);
                t.ShortControl = (((Data[dataStart] >> 2) & 1) == 0);
                t.BreakControl = ((Data[dataStart] >> 3) & 1) == 0;
                dataStart++;
            }
            foreach (var t in SKIU06InputsType)
            {
                t.Type = Data[dataStart];
                dataStart++;
            }
            for (int i = 4; i < SKIURelays.Length; i++)
            {
                SKIURelays[i].High = Data[dataStart];
                dataStart++;
                SKIURelays[i].Low = Data[dataStart];
                dataStart++;
            }
            foreach (var t in SKIU06Voltage)
            {
                // Rebuilds the little-endian value: bytes 0xE8, 0x03 give (0x03 << 8) + 0xE8 =
                // 1000.
                UInt16 value = Data[dataStart + 1];
                value <<= 8;
                value += Data[dataStart];
                t.Value = value;
                dataStart += 2;
            }
        }
        #endregion
    }

    /// <summary>
    /// Relay type used by SKIU06; it sets the same High 0xFF and Low 0x00 defaults as SKIU01Relay
    /// and shows the same text as SKIU02Relay.
    /// </summary>
    public class SKIURelayConfig : SKIU02Relay
    {
        #region Constructor(s)

        public SKIURelayConfig() : base()
        {
            High = 0xFF;
            Low = 0x00;
        }
        #endregion

        #region Public redefinition(s)

        public override string ToString() => $"{StateConnLost}/{ShortControl}/{BreakControl}";

        #endregion
    }

    /// <summary>
    /// One SKIU06 voltage setting; it starts at 10 from both the field initialiser and the
    /// constructor, the latter also raising a change notification.
    /// </summary>
    public class SKIU06VoltageConfig : ObservableObject
    {
        #region Private declaration

        private UInt16 _value = 10;
        #endregion

        #region Constructor(s)

        public SKIU06VoltageConfig()
        {
            Value = 10;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Written as two little-endian bytes by SKIU06.SaveRelays and read back the same way by
        /// LoadRelays.
        /// </summary>
        public UInt16 Value
        {
            get => _value;

            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }
        #endregion

        public override string ToString() => $"{Value}";
    }

    /// <summary>
    /// One SKIU06 input's raw type byte; defaults to 7 through the field initialiser, without a
    /// change notification.
    /// </summary>
    public class SKIU06InputConfig : ObservableObject
    {
        #region Private declaration

        private byte _type = 7;
        #endregion

        #region Public properties

        public byte Type
        {
            get => _type;

            set
            {
                _type = value;
                OnPropertyChanged("Type");
            }
        }
        #endregion
    }

    #endregion


    #region ШС вход

    /// <summary>
    /// Конфигурация ШС вход
    /// </summary>
    public sealed class SKSHS01 : NetDevice
    {
        #region Const

        /// <summary>
        /// Максимальное кол-во шлейфов
        /// </summary>
        private const byte WIRE_NUM = 4;
        /// <summary>
        /// Длинна данных конфигурации
        /// </summary>
        private const int DATALENGTH = 4;
        #endregion

        #region NetDevice Override

        public override NetDevType Type => NetDevType.SKSHS01;

        #endregion

        #region Конструкторы

        public SKSHS01() : base(DATALENGTH)
        {
        }

        public SKSHS01(byte[] data) : base(data)
        {
        }
        #endregion

        #region WIRE_Access

        /// <summary>
        /// The four wire type bytes sit at HeaderSize..+3 and are read and written straight in
        /// Data, so no load or save step is needed; WireType1 is the first payload byte.
        /// </summary>
        public byte WireType1
        {
            get => Data[HeaderSize];
            set => Data[HeaderSize] = value;
        }
        public byte WireType2
        {
            get => Data[HeaderSize + 1];
            set => Data[HeaderSize + 1] = value;
        }
        public byte WireType3
        {
            get => Data[HeaderSize + 2];
            set => Data[HeaderSize + 2] = value;
        }
        public byte WireType4
        {
            get => Data[HeaderSize + 3];
            set => Data[HeaderSize + 3] = value;
        }
        #endregion
    }
    #endregion


    #region Входы измерительные

    /// <summary>
    /// Конфигурация ШС вход
    /// </summary>
    public sealed class SKSHS02 : NetDevice
    {
        #region NetDevice Override

        public override NetDevType Type => NetDevType.SKSHS02;
        #endregion

        #region Конструкторы

        /// <summary>
        /// Passes 0 where the other devices pass their DATALENGTH, and the class defines no fields
        /// over Data.
        /// </summary>
        public SKSHS02() : base(0)
        {
        }

        public SKSHS02(byte[] data) : base(data)
        {
        }
        #endregion
    }
    #endregion


    #region ШС вход 4 шлейфа 

    /// <summary>
    /// Like SKSHS02, passes 0 as length and has no fields of its own; unlike the other device
    /// classes here it is not sealed.
    /// </summary>
    public class SKSHS04 : NetDevice
    {
        #region NetDevice Override

        public override NetDevType Type => NetDevType.SKSHS04;
        #endregion

        #region Конструкторы

        public SKSHS04() : base(0)
        {
        }

        public SKSHS04(byte[] data) : base(data)
        {
        }
        #endregion
    }
    #endregion


    #region ШС вход 16 шлейфа

    /// <summary>
    /// Конфигурация ШС вход
    /// </summary>
    public sealed class SKSHS16 : NetDevice
    {
        #region Const

        /// <summary>
        /// Длинна данных конфигурации
        /// </summary>
        private const int DATALENGTH = 16;
        /// <summary>
        /// Максимальное кол-во шлейфов
        /// </summary>
        public const Int32 WIRES_NUM = 16;
        #endregion

        #region Конструкторы

        public SKSHS16() : base(DATALENGTH)
        {
        }

        public SKSHS16(byte[] data) : base(data)
        {
        }
        #endregion

        #region NetDevice Override

        public override NetDevType Type => NetDevType.SKSHS16;
        #endregion

        #region WIRE_Access

        /// <summary>
        /// WireTypeN maps to byte HeaderSize + N - 1, so the 16 properties cover the 16-byte
        /// payload, matching WIRES_NUM.
        /// </summary>
        public byte WireType1
        {
            get => Data[HeaderSize];
            set => Data[HeaderSize] = value;
        }
        public byte WireType2
        {
            get => Data[HeaderSize + 1];
            set => Data[HeaderSize + 1] = value;
        }
        public byte WireType3
        {
            get => Data[HeaderSize + 2];
            set => Data[HeaderSize + 2] = value;
        }
        public byte WireType4
        {
            get => Data[HeaderSize + 3];
            set => Data[HeaderSize + 3] = value;
        }
        public byte WireType5
        {
            get => Data[HeaderSize + 4];
            set => Data[HeaderSize + 4] = value;
        }
        public byte WireType6
        {
            get => Data[HeaderSize + 5];
            set => Data[HeaderSize + 5] = value;
        }
        public byte WireType7
        {
            get => Data[HeaderSize + 6];
            set => Data[HeaderSize + 6] = value;
        }
        public byte WireType8
        {
            get => Data[HeaderSize + 7];
            set => Data[HeaderSize + 7] = value;
        }
        public byte WireType9
        {
            get => Data[HeaderSize + 8];
            set => Data[HeaderSize + 8] = value;
        }
        public byte WireType10
        {
            get => Data[HeaderSize + 9];
            set => Data[HeaderSize + 9] = value;
        }
        public byte WireType11
        {
            get => Data[HeaderSize + 10];
            set => Data[HeaderSize + 10] = value;
        }
        public byte WireType12
        {
            get => Data[HeaderSize + 11];
            set => Data[HeaderSize + 11] = value;
        }
        public byte WireType13
        {
            get => Data[HeaderSize + 12];
            set => Data[HeaderSize + 12] = value;
        }
        public byte WireType14
        {
            get => Data[HeaderSize + 13];
            set => Data[HeaderSize + 13] = value;
        }
        public byte WireType15
        {
            get => Data[HeaderSize + 14];
            set => Data[HeaderSize + 14] = value;
        }
        public byte WireType16
        {
            get => Data[HeaderSize + 15];
            set => Data[HeaderSize + 15] = value;
        }
        #endregion
    }
    #endregion


    #region Реле питания детцикторов

    /// <summary>
    /// Конфигурация реле питания детекторов
    /// </summary>
    public sealed class SKUP : NetDevice
    {
        #region Const

        /// <summary>
        /// Длинна данных конфигурации
        /// </summary>
        private const int DATALENGTH = 2;
        #endregion

        #region NetDevice Override

        public override NetDevType Type => NetDevType.SKUP;
        #endregion

        #region Конструкторы

        /// <summary>
        /// Only the parameterless constructor applies defaults; the byte[] constructor leaves Time
        /// and the outputs as they are in the received bytes.
        /// </summary>
        public SKUP() : base(DATALENGTH)
        {
            setDefaultProperties();
        }

        public SKUP(byte[] data) : base(data)
        {
        }
        private void setDefaultProperties()        
        {
            // Time goes to HeaderSize, and the four output flags set bits 0..3 of HeaderSize + 1,
            // giving that byte a low nibble of 0x0F.
            Time = 3;
            Output1 = true;
            Output2 = true;
            Output3 = true;
            Output4 = true;
        }
        #endregion

        public byte Time
        {
            get => Data[HeaderSize];
            set => Data[HeaderSize] = value;
        }
        /// <summary>
        /// Each OutputN owns bit N-1 of byte HeaderSize + 1; the setter ORs the bit in or ANDs it
        /// out with the inverse mask (0xFE, 0xFD, 0xFB, 0xF7), so the other seven bits are never
        /// changed.
        /// </summary>
        public bool Output1
        {
            get => (Data[HeaderSize + 1] & 0x01) > 0;
            set
            {
                if (value)
                    Data[HeaderSize + 1] |= 0x01;
                else
                    Data[HeaderSize + 1] &= 0xFE;
            }
        }
        public bool Output2
        {
            get => (Data[HeaderSize + 1] & 0x02) > 0;
            set
            {
                if (value)
                    Data[HeaderSize + 1] |= 0x02;
                else
                    Data[HeaderSize + 1] &= 0xFD;
            }
        }
        public bool Output3
        {
            get => (Data[HeaderSize + 1] & 0x04) > 0;
            set
            {
                if (value)
                    Data[HeaderSize + 1] |= 0x04;
                else
                    Data[HeaderSize + 1] &= 0xFB;
            }
        }
        public bool Output4
        {
            get => (Data[HeaderSize + 1] & 0x08) > 0;
            set
            {
                if (value)
                    Data[HeaderSize + 1] |= 0x08;
                else
                    Data[HeaderSize + 1] &= 0xF7;
            }
        }
    }
    #endregion


    #region Терминал

    /// <summary>
    /// Конфигурация терминала
    /// </summary>
    public sealed class TI : NetDevice
    {
        #region Const

        /// <summary>
        /// Длинна данных конфигурации
        /// </summary>
        private const int DATALENGTH = 34;
        #endregion

        #region NetDevice Override

        public override NetDevType Type => NetDevType.TI;

        #endregion

        #region Private class - FilterFlagsClass

        /// <summary>
        /// Created on first use by FilterFlags and cached; it wraps Data at HeaderSize + 2 rather
        /// than copying it.
        /// </summary>
        private FilterFlagsClass m_FilterFlags;

        /// <summary>
        /// Two bytes at HeaderSize..+1 in BitConverter's machine byte order; the setter copies both
        /// converted bytes back to the same offset.
        /// </summary>
        public ushort AccessLevel
        {
            get => BitConverter.ToUInt16(Data, HeaderSize);
            set => Utils.Utils.CopyArray(BitConverter.GetBytes(value), Data, 0, HeaderSize, 2);
        }

        /// <summary>
        /// Returns the same wrapper on every access after the first, so its setters write bit by
        /// bit into the byte at HeaderSize + 2.
        /// </summary>
        public FilterFlagsClass FilterFlags => m_FilterFlags ?? (m_FilterFlags = new FilterFlagsClass(Data, HeaderSize + 2));

        /// <summary>
        /// Класс представляет настройки регистров состояний терминала "Фильтр состояний"
        /// </summary>
        public class FilterFlagsClass
        {
            /// <summary>
            /// Holds the array reference passed in, not a copy, so reads and writes go straight to
            /// the device buffer.
            /// </summary>
            private readonly byte[] m_Data;
            private readonly int m_Start;

            public FilterFlagsClass(byte[] data, int start)
            {
                m_Data = data;
                m_Start = start;
            }

            /// <summary>
            /// Использование состояния "ПОЖАР 2"
            /// </summary>
            public bool Fire2
            {
                // Each flag is one bit of the byte at m_Start, Fire2 at bit 0 up to Bypass at bit
                // 7; setting all eight, as the TI defaults do, makes the byte 0xFF.
                get => Utils.Utils.GetBit(m_Data[m_Start], 0);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 0, value);
            }
            /// <summary>
            /// Использование состояния "ПОЖАР 1"
            /// </summary>
            public bool Fire1
            {
                get => Utils.Utils.GetBit(m_Data[m_Start], 1);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 1, value);
            }
            /// <summary>
            /// Использование состояния "ТРЕВОГА"
            /// </summary>
            public bool Alarm
            {
                get => Utils.Utils.GetBit(m_Data[m_Start], 2);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 2, value);
            }
            /// <summary>
            /// Использование состояния "ВЗЛОМ"
            /// </summary>
            public bool Burglary
            {
                get => Utils.Utils.GetBit(m_Data[m_Start], 3);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 3, value);
            }
            /// <summary>
            /// Использование состояния "ТИХАЯ ТРЕВОГА"
            /// </summary>
            public bool Silent
            {
                get => Utils.Utils.GetBit(m_Data[m_Start], 4);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 4, value);
            }
            /// <summary>
            /// Использование состояния "Неисправность"
            /// или как производить (ТОЛЬКО или НЕ ТОЛЬКО) передачу неисправности
            /// </summary>
            public bool Fault
            {
                get => Utils.Utils.GetBit(m_Data[m_Start], 5);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 5, value);
            }
            /// <summary>
            /// Использование состояния "ОХРАНА"
            /// </summary>
            public bool Armed
            {
                get => Utils.Utils.GetBit(m_Data[m_Start], 6);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 6, value);
            }
            /// <summary>
            /// Использование состояния "БЛОКИРОВКА"
            /// </summary>
            public bool Bypass
            {
                get => Utils.Utils.GetBit(m_Data[m_Start], 7);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 7, value);
            }
        }

        #endregion

        #region Private class - CidModeClass

        /// <summary>
        /// Created on first use by CidMode, like m_FilterFlags, wrapping the byte at HeaderSize +
        /// 7.
        /// </summary>
        private CidModeClass m_CidMode;

        /// <summary>
        /// Класс представляет настройки канала передачи "Режим CID"
        /// </summary>
        public class CidModeClass
        {
            private readonly byte[] m_Data;
            private readonly int m_Start;

            public CidModeClass(byte[] data, int start)
            {
                m_Data = data;
                m_Start = start;
            }

            /// <summary>
            /// Выбор режима передачи CID
            /// false - Тон; true - Импульс
            /// </summary>
            public bool IsPulse
            {
                // Bit 0 of the mode byte; the TI defaults clear it, selecting tone.
                get => Utils.Utils.GetBit(m_Data[m_Start], 0);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 0, value);
            }
            /// <summary>
            /// false - проверка завершенности передачи
            /// true - передача до определенного кол-ва повторов
            /// </summary>
            public bool NoHandShake
            {
                // Bit 1 of the same byte; the TI defaults do not set it, so it keeps whatever Data
                // holds.
                get => Utils.Utils.GetBit(m_Data[m_Start], 1);
                set => m_Data[m_Start] = Utils.Utils.SetBit(m_Data[m_Start], 1, value);
            }
        }
        #endregion

        /// <summary>
        /// Single byte at HeaderSize + 4; the default is 8.
        /// </summary>
        public byte Cnt2Val
        {
            get => Data[HeaderSize + 4];
            set => Data[HeaderSize + 4] = value;
        }

        /// <summary>
        /// Two bytes at HeaderSize + 5 and + 6 in machine byte order.
        /// </summary>
        public ushort AdclimitMin
        {
            get => BitConverter.ToUInt16(Data, HeaderSize + 5);
            set
            {
                // Out-of-range values throw before anything is written, so Data keeps its old
                // bytes; 0 and 40000 fail, while 512, the default, passes.
                if (value > 32767 || value < 1)
                    throw new ArgumentException("Диапазон допустимых значений от 1 до 32767");
                Utils.Utils.CopyArray(BitConverter.GetBytes(value), Data, 0, HeaderSize + 5, 2);
            }
        }

        /// <summary>
        /// Returns the same CidModeClass every time; it edits the byte at HeaderSize + 7 in place.
        /// </summary>
        public CidModeClass CidMode => m_CidMode ?? (m_CidMode = new CidModeClass(Data, HeaderSize + 7));

        public byte CntLimit
        {
            get => Data[HeaderSize + 8];
            set
            {
                // Accepts 3..15 only; 2 or 16 throw with Data unchanged.
                if (value > 15 || value < 3)
                    throw new ArgumentException("Диапазон допустимых значений от 3 до 15");
                Data[HeaderSize + 8] = value;
            }
        }

        /// <summary>
        /// Byte at HeaderSize + 9; the default is 1.
        /// </summary>
        public byte Delay2Dial
        {
            get => Data[HeaderSize + 9];
            set => Data[HeaderSize + 9] = value;
        }

        public ulong PhoneNumber1
        {
            get
            {
                // The 8 bytes from HeaderSize + 12 are copied into a buffer and decoded with
                // FromBcd; the setter encodes with ToBcd and copies the result back from the same
                // offset.
                byte[] buffer = new byte[8];
                Utils.Utils.CopyArray(Data, buffer, HeaderSize + 12);
                return buffer.FromBcd();
            }
            set => value.ToBcd().CopyTo(Data, HeaderSize + 12);
        }

        public ulong PhoneNumber2
        {
            get
            {
                // Same scheme as PhoneNumber1, 10 bytes further on at HeaderSize + 22.
                byte[] buffer = new byte[8];
                Utils.Utils.CopyArray(Data, buffer, HeaderSize + 22);
                return buffer.FromBcd();
            }
            set => value.ToBcd().CopyTo(Data, HeaderSize + 22);
        }

        public string Acct
        {
            get
            {
                // Big-endian, unlike AccessLevel: byte 32 is the high byte. The hex text has no
                // padding, so bytes 0x00, 0x0B read as "B" and 0x12, 0x3F as "123F".
                UInt16 value = (UInt16)((Data[HeaderSize + 32] << 8) | Data[HeaderSize + 33]);
                return (value.ToString("x").ToUpper());
            }
            set
            {
                ushort res;
                // AllowHexSpecifier accepts bare hex digits only (no 0x prefix, sign or spaces),
                // and anything above FFFF fails; both cases raise ArgumentException, while a null
                // value throws NullReferenceException from ToLower first.
                if (!UInt16.TryParse(value.ToLower(), System.Globalization.NumberStyles.AllowHexSpecifier, null, out res))
                {
                    throw new ArgumentException("Значение имеет неверный формат. Введите число в шестнадцатеричном формате.");
                }
                // This check runs only after a successful parse, so "1A" passes the hex check and
                // still throws here; nothing is written in either case.
                if (value.ToLower().Contains('a')) // Т.к. символ а код передачи
                {
                    throw new ArgumentException("Формат числа не поддерживает символ 'A'");
                }
                // Example: "12BF" parses to 0x12BF, stored as 0x12 at HeaderSize + 32 and 0xBF at
                // + 33.
                Data[HeaderSize + 32] = (Byte)(res >> 8);
                Data[HeaderSize + 33] = (Byte)(res);
            }
        }

        #region Конструкторы

        /// <summary>
        /// Only this constructor writes defaults; TI(byte[]) takes every field from the supplied
        /// bytes.
        /// </summary>
        public TI() : base(DATALENGTH)
        {
            setDefaultProperties();
        }

        public TI(byte[] data) : base(data)
        {

        }
        #endregion

        #region Private function(s)

        /// <summary>
        /// Goes through the validating setters, so each default must stay inside its range
        /// (AdclimitMin 1..32767, CntLimit 3..15) or constructing TI throws.
        /// </summary>
        private void setDefaultProperties()
        {
            FilterFlags.Fire2 = true;
            FilterFlags.Fire1 = true;
            FilterFlags.Alarm = true;
            FilterFlags.Burglary = true;
            FilterFlags.Silent = true;
            FilterFlags.Fault = true;
            FilterFlags.Armed = true;
            FilterFlags.Bypass = true;
            CidMode.IsPulse = false;
            Cnt2Val = 8;
            AdclimitMin = 512;
            CntLimit = 10;
            Delay2Dial = 1;
            // Both phone numbers are seeded by decoding the eight-byte 0xAA fill with FromBcd and
            // writing the result back through the setter.
            PhoneNumber1 = new byte[] { 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA }.FromBcd();
            PhoneNumber2 = new byte[] { 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA }.FromBcd();
        }
        #endregion
    }

    #endregion
}
