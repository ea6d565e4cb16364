/*
 * Models one configuration item as a byte record owned by ConfigObjectBase and exposes typed views
 * over it. The record holds an SNID (node ID plus device serial, wrapped again as an HID), a
 * two-byte usecase at offset 6 and four parameter bytes at offset 8. The TCOType, the AUType and
 * the node ID together choose a default usecase through setDefaultUsecase. That method only fills
 * a usecase that is still UNUSED, and it runs again when AUType is assigned or when the ID first
 * leaves zero. GetFirstName builds a readable label by decoding the ID's bit fields, and Name
 * caches that label until another name is assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using NLog;
using SolsaRio.Configurations.RkLadoga;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;
using SolsaRio.Extensions;
using SolsaRio.Properties;
using SolsaRio.SNIDs;
using SolsaRio.Utils;

namespace SolsaRio.Configurations.Areas
{
    public class TCO : ConfigObjectBase
    {                
        /// <summary>
        /// Number of extra usecase parameter bytes, stored at offsets 8-11 right after the usecase.
        /// </summary>
        public const int USECASEPARAM_LENGTH = 4;
        /// <summary>
        /// Size of the buffer the parameterless and type constructors allocate: the usecase takes
        /// bytes 6-7 and the extra parameters bytes 8-11, so 12 bytes cover the whole record.
        /// </summary>
        public const int DATALENGTH = 12;
        /// <summary>
        /// Backing field of AUType; assigning through the property instead also runs default
        /// usecase selection.
        /// </summary>
        private AUType _sisAddr;
        /// <summary>
        /// Read only by ToString, where a non-empty value replaces the generated label entirely.
        /// </summary>
        protected string _name;
        /// <summary>
        /// Cache for Name, filled from GetFirstName on the first read while empty, so later changes
        /// to ID or AUType are not reflected until it is cleared or reassigned.
        /// </summary>
        private string _tcoName;
        private HID _deviceID;
        private SNID _snid;


        protected override ConfigType ConfigType
        {
            get { return ConfigType.TCO; }
        }

        
        /// <summary>
        /// SNID объекта. ushort ID | uint Serial Number NetDevType
        /// </summary>
        public override SNID ObjSNID
        {
            get { return _snid; }

            set
            {
                // The raw bytes are stored first and both wrappers are then rebuilt from the
                // stored Data, so the SNID and HID reflect the new record rather than the incoming
                // object.
                SetData(value.Data);
                _snid = new SNID(Data);
                _deviceID = new HID(_snid.Data);
            }
        }

        #region От SNID
        /// <summary>
        ///     Идентификатор ТС (System Node ID)
        /// </summary>
        public ushort ID
        {
            get { return ObjSNID.ID; }
            set
            {
                // если задаём покуда прописан usecase
                var oldSNID = ObjSNID.ID;
                ObjSNID.ID = value;
                // A default is applied only on the change from ID 0 to a non-zero ID.
                // setDefaultUsecase leaves several items with ID 0 unassigned, so this is where
                // their default finally gets chosen, and it still does nothing if a usecase is
                // already stored.
                if (oldSNID == 0 && value != oldSNID)
                {
                    setDefaultUsecase();
                }
            }
        }
        #endregion
        /// <summary>
        /// Идентификатор устройства
        /// </summary>
        public HID DeviceID
        {
            get { return _deviceID; }
            set
            {                
                // The serial number is written into the SNID first and _deviceID is then rebuilt
                // from the SNID's data, so the HID mirrors what the record holds.
                ObjSNID.SerialNumber = value.ComplexID;
                _deviceID = new HID(ObjSNID.Data);
            }
        }
        /// <summary>
        ///     AUType - адресные устроства
        /// </summary>
        public AUType AUType
        {
            get { return _sisAddr; }
            set
            {
                _sisAddr = value;
                // Has an effect only while the stored usecase is still UNUSED, so an already
                // chosen usecase survives a change of AUType.
                setDefaultUsecase();
            }
        }

        /// <summary>
        ///     Доступные данному ТС сценарии работы
        /// </summary>
        public virtual IEnumerable<TCUsecase> AllowUseCases => TCOExtensions.GetUsecaseByType(TCOType, ID, AUType);             
        
        /// <summary>
        ///     Тип ТС
        /// </summary>
        public TCOType TCOType { get; }

        /// <summary>
        ///     Сценарий работы ТС
        /// </summary>
        public virtual TCUsecase Usecase
        {
            get
            {
                // Reads the ushort at offset 6 with BitConverter, that is in the machine's byte
                // order.
                var data = GetData();
                return (TCUsecase) BitConverter.ToUInt16(data, 6);
            }
            set
            {
                var data = GetData();
                // Assigning UNUSED is ignored and leaves the stored value untouched, so this
                // setter cannot reset the usecase to UNUSED.
                if (value != TCUsecase.UNUSED)
                    BitConverter.GetBytes((ushort) value).CopyTo(data, 6);
            }
        }
        /// <summary>
        /// Дополнительные параметры сценария работы
        /// Максимальная длина:4
        /// </summary>
        public virtual byte[] AdditionParams
        {
            get
            {
                var buf = new byte[USECASEPARAM_LENGTH];
                
                // Records of 11 bytes or fewer, which the byte[] constructor accepts, yield four
                // zero bytes instead of being read.
                if (GetData().Length > 11)
                    Array.Copy(GetData(), 8, buf, 0, USECASEPARAM_LENGTH);
                return buf;
            }
            set
            {                
                // Writes only when the record has at least 12 bytes and the value at least four.
                // Exactly the first four bytes are copied, and shorter arrays are ignored without
                // any error.
                if(GetData().Length > 11 && value.Length > (USECASEPARAM_LENGTH - 1))
                    Array.Copy(value, 0, GetData(), 8, USECASEPARAM_LENGTH);                
            }
        }

        #region Character Props
        /// <summary>
        ///     Имя прибора к которому принадлежит ТС. (IP, CRC and so on)
        /// </summary>
        public string DeviceName
        {
            get
            {
                StringBuilder name = new StringBuilder();
                // The top byte of the serial number gives the NetDevType, and bits 8-23 give the
                // number printed in decimal. For SerialNumber 0x05010200 the result is the type
                // string of 5 followed by " 258".
                NetDevType type = (NetDevType)(ObjSNID.SerialNumber >> 24);
                name.Append(type.GetString());
                name.Append(" ");
                name.Append((ObjSNID.SerialNumber >> 8) & 0xFFFF);
                return name.ToString();
            }
        }

        /// <summary>
        ///     Имя ТС
        /// </summary>
        public virtual string Name
        {                        
            get
            {
                // A null or empty cache triggers regeneration, so assigning an empty string makes
                // the next read rebuild the label from the current ID and AUType.
                if (string.IsNullOrEmpty(_tcoName))
                {                    
                   _tcoName = GetFirstName();
                }
                return _tcoName;
            }
            set { _tcoName = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default
        /// </summary>
        /// <param name="type"></param>
        public TCO(TCOType type) : base(new byte[DATALENGTH])
        {                        
            // Order matters here. The SNID must exist before DeviceID's setter, which writes
            // through ObjSNID, and TCOType must be set before setDefaultUsecase because the
            // default is chosen by type.
            _snid = new SNID(Data);
            DeviceID = new HID(_snid.Data);
            TCOType = type;            
            setDefaultUsecase();
        }
        
        /// <summary>
        /// Leaves TCOType UNDEFINED and chooses no default usecase here.
        /// </summary>
        public TCO() : base(new byte[DATALENGTH])
        {           
            TCOType = TCOType.UNDEFINED;
            _snid = new SNID(Data);
            DeviceID = new HID(_snid.Data);
        }

        /// <summary>
        /// Wraps the supplied record and infers TCOType from the usecase and ID already stored in
        /// it. No default is applied, so the loaded usecase is kept.
        /// </summary>
        public TCO(byte[] data) : base(data)
        {            
            _snid = new SNID(Data);
            DeviceID = new HID(_snid.Data);
            TCOType = TCOExtensions.GetTypeByUsecase(Usecase, ID);
            
        }

        public TCO(byte[] data, string name) : this(data)
        {
            // Goes through the Name setter, so a non-empty name is cached and GetFirstName is not
            // consulted, while null or empty keeps generation lazy.
            Name = name;
        }
        #endregion
        /// <summary>
        ///     Формирует имя ТС по его типу, свойствам и настройкам.
        /// </summary>
        /// <returns></returns>
        public virtual string GetFirstName()
        {
            // The label is chosen in three tiers. IDs for which IsAddrAnalogTCO holds are named
            // from the AUType, IDs that RkDevice.IsRiletaId accepts defer to RkDevice, and every
            // other ID is decoded from its high byte, with the low bits as its number.
            StringBuilder name = new StringBuilder();
            if (ID.IsAddrAnalogTCO())
            {                
                if (AUType == AUType.NONE)
                {
                    name.Append("[");
                    name.Append(TCOType.GetString());
                    name.Append("]");

                    // для вывода лин устройств второго лина
                    if (ID.AddrGetLineNumber() == 2)
                    {
                        name.Append("(");
                        name.Append((int)2);
                        name.Append(")");                    
                    }
                    
                    name.Append(" ");                    
                    name.Append(ID.GetAddressFromSNID());
                    name.Append(".");
                    name.Append(ID.AddrGetLogicalDevice());
                    name.Append(" ");
                }
                else
                {
                    // Only AR5 readers get the combined "AUType address.Type" form; every other
                    // pairing of AUType and type is named by Utils.GetTCONameByType.
                    if(TCOType == TCOType.READER && AUType == AUType.AR5)
                    {
                        name.Append(AUType.GetString());
                        name.Append(" ");
                        name.Append(ID.GetAddressFromSNID());                        
                        // для вывода лин устройств второго лина
                        if (ID.AddrGetLineNumber() == 2)
                        {
                            name.Append("(");
                            name.Append((int)2);
                            name.Append(")");
                        }
                        
                        
                        
                        name.Append(".");
                        name.Append(TCOType.GetString());
                    }
                    else
                    {
                        name.Append(Utils.Utils.GetTCONameByType(AUType, ID));
                    }
                }
            }
            else if (Configurations.RkLadoga.RkDevice.IsRiletaId(ID))
            {
                name.Append(Configurations.RkLadoga.RkDevice.GetTCOName(ID));
            }
            else
            {                
                // The high byte selects the kind of item and the low byte or its nibbles give the
                // number. For example, ID 0x2412 has high byte 36, so that label is followed by
                // nibbles 1 and 2 as "1.2".
                switch (ID >> 8)
                {
                    case 32:
                        name.Append("Индикатор ");
                        var indc = ID & 255;
                        // A zero low byte gives the bare label with no number, unlike case 35,
                        // which always appends its number.
                        if (indc > 0)
                            name.Append(indc);
                        break;
                    case 33:
                        name.Append("Реле ");
                        var rle = ID & 255;
                        if (rle > 0)
                            name.Append(rle);
                        break;
                    case 34:
                        name.Append("Выход ");
                        var oc1 = ID & 255;
                        if (oc1 > 0)
                            name.Append(oc1);
                        break;
                    case 35:
                        name.Append("ПЦН ");
                        name.Append(ID & 255);
                        break;
                    case 36:
                        name.Append("ТД ");
                        name.Append((ID >> 4) & 15);
                        name.Append(".");
                        name.Append(ID & 15);
                        break;
                    case 39:
                        name.Append("Направление ");
                        var dir = ID & 255;
                        if (dir > 0)
                        {
                            name.Append(dir);
                        }
                        break;
                    case 40:
                        // The top byte of the serial number selects the numbering scheme. For
                        // device type 54 the low nibble 1-8 maps to the pairs 1.1, 1.2, 2.1 and so
                        // on up to 4.2, and any other nibble leaves only the label. Other device
                        // types print the low byte.
                        var devType = (byte)(ObjSNID.SerialNumber >> 24);
                        name.Append("Вход ");
                        if (devType == 54)
                        {
                            switch (ID & 15)
                            {
                                case 1: name.Append("1.1");
                                    break;
                                case 2: name.Append("1.2");
                                    break;
                                case 3: name.Append("2.1");
                                    break;
                                case 4: name.Append("2.2");
                                    break;
                                case 5: name.Append("3.1");
                                    break;
                                case 6: name.Append("3.2");
                                    break;
                                case 7: name.Append("4.1");
                                    break;
                                case 8: name.Append("4.2");
                                    break;
                            }
                        }
                        else
                        {
                            name.Append(ID & 255);
                        }
                        break;
                    case 48:
                        name.Append("Скрипт ");
                        // Masks the low 12 bits; because the high byte is already 48 this equals
                        // the low byte, so ID 0x3007 gives 7.
                        name.Append((ushort)(ID & 0xFFF));
                        break;
                    default:
                        // High byte 0xE0 matches the ranges in ArcherRrop.IDS. Low byte 0 is the
                        // RROP itself, and bits 4-7 equal to 4 or 8 mark global or local sections
                        // numbered from 1 by the low nibble. For example, 0xE043 is global section
                        // 4 and 0xE08F is local section 16.
                        if ((ushort)(ID >> 8) == 224)
                        {
                            if ((byte)ID == 0)
                            {
                                name.Append("РРОП");
                            }
                            else if ((byte)((uint)(ID & 240) >> 4) == 4)
                            {
                                name.Append("Глобальный раздел ");
                                name.Append((ID & 15) + 1);
                            }
                            else if ((byte)((uint)(ID & 240) >> 4) == 8)
                            {
                                name.Append("Локальный раздел ");
                                name.Append((ID & 15) + 1);
                            }
                            else
                            {
                                name.Append("Неизвестное устройство РРОП [0x");
                                name.Append(ID.ToString("x"));
                                name.Append("]");
                            }
                        }
                        else
                        {
                            // Remaining IDs are compared with the fixed SYSTEMTCOID values, and
                            // anything unmatched is labelled unknown together with its hex value.
                            switch (ID)
                            {                                    
                                case (int) SYSTEMTCOID.ID_BEEPER:
                                    name.Append("Динамик");
                                    break;
                                case (int) SYSTEMTCOID.ID_RELAY:
                                    name.Append("Реле");
                                    break;
                                case (int) SYSTEMTCOID.ID_PCN1:
                                    name.Append("ПЦН 1");
                                    break;
                                case (int) SYSTEMTCOID.ID_PCN2:
                                    name.Append("ПЦН 2");
                                    break;
                                case (int) SYSTEMTCOID.ID_INPUT_TAMPER:
                                    name.Append("Тампер");
                                    break;
                                case (int) SYSTEMTCOID.ID_UPS:
                                    name.Append("Источник питания");
                                    break;
                                case (int) SYSTEMTCOID.ID_WIRE1:
                                case (int) SYSTEMTCOID.ID_WIRE2:
                                    name.Append("Адресный шлейф ");
                                    // The wire number is bits 12-14 of the ID minus one, so an ID
                                    // whose bits 12-14 equal 2 is printed as wire 1.
                                    name.Append(((ID & 0x7FFF) >> 12) - 1);
                                    break;
                                case (int) SYSTEMTCOID.ID_GLOBAL_OUT1:
                                    name.Append("Выход на оповещатель 1");
                                    break;
                                case (int) SYSTEMTCOID.ID_GLOBAL_OUT2:
                                    name.Append("Выход на оповещатель 2");
                                    break;
                                case (int) SYSTEMTCOID.ID_SD_CARD:
                                    name.Append("SD карта");
                                    break;
                                case (int) SYSTEMTCOID.ID_READER:
                                case (int) SYSTEMTCOID.ID_READER2:
                                    name.Append("УСК ");
                                    // Casting to byte prints only the low byte of the reader ID as
                                    // its number.
                                    name.Append((byte) ID);
                                    break;
                                case (int) SYSTEMTCOID.ID_RS232:
                                    name.Append("RS-232 устройство");
                                    break;
                                default:
                                    name.Append("[Неизвестное системное устройство:" + ID.ToString("x") + "]");
                                    break;
                            }
                        }
                        break;
                }
            }
            return name.ToString();
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            // A set _name overrides everything. Otherwise the label comes from GetFirstName, not
            // the cached Name, so a name assigned through Name does not appear here; it is joined
            // to DeviceName with " / ".
            if (!string.IsNullOrEmpty(_name))
            {
                return _name;
            }
            str.Append(GetFirstName());
            if (string.IsNullOrEmpty(DeviceName))
            {
                return str.ToString();
            }
            str.Append(" / ");
            str.Append(DeviceName);

            return str.ToString();
        }

        /// <summary>
        /// Задание дефолтного сценария работы в зависимости от типа ТС или СА устройства
        /// </summary>
        private void setDefaultUsecase()
        {
            // The early exit keeps any usecase already stored, whether loaded from data or chosen
            // earlier. This is what lets the ID and AUType setters call this method repeatedly.
            if (Usecase != TCUsecase.UNUSED)
                return;

            // для обжных устройств
            if (AUType == AUType.NONE || !ID.IsAddrAnalogTCO())
            {
                switch (TCOType)
                {
                    case TCOType.AREA_LINK: Usecase = TCUsecase.AREA_LINK; break;
                    case TCOType.SYS_OUTPUT:
                    case TCOType.ADDR_OUTPUT:
                    case TCOType.TCO_SCRIPT:
                    case TCOType.RIELTA_OUTPUT: Usecase = TCUsecase.UNIVERSAL_OUTPUT; break;
                    case TCOType.SYS_INPUT:
                    case TCOType.ADDR_INPUT:
                    case TCOType.RIELTA_INPUT:
                        {
                            // Inputs are checked in order: ID 0xA000 first, then ID 0, which stays
                            // UNUSED so the ID setter can choose later. Next come high byte 39,
                            // the range GetFirstName labels as a direction, then the two Rielta
                            // sub-types, and finally the alarm input.
                            if (ID == 0xA000)
                            {
                                Usecase = TCUsecase.FAILURE_INPUT;
                                break;
                            }
                            if (ID == 0)
                            {
                                break;
                            }
                            if (ID >> 8 == 39)
                            {
                                Usecase = TCUsecase.DIRECTION;
                                break;
                            }
                            if ((TCOType == TCOType.RIELTA_INPUT) && (RkDevice.GetRieltaType(ID) == RieltaType.IPR_RK))
                            {
                                Usecase = TCUsecase.MANUAL_FIRE;
                                break;
                            }
                            if ((TCOType == TCOType.RIELTA_INPUT) && (RkDevice.GetRieltaType(ID) == RieltaType.PD_RK))
                            {
                                Usecase = TCUsecase.FIRE;
                                break;
                            }
                            Usecase = TCUsecase.ALARM_INPUT; break;
                        }
                    case TCOType.SYS_BISINDICATOR: Usecase = TCUsecase.ANNUNCIATOR; break;
                    case TCOType.READER: Usecase = TCUsecase.READER; break;
                    case TCOType.SYS_AP: Usecase = TCUsecase.ACCESS_POINT; break;
                    default:
                        break;
                }
            }
            // Readers always receive the reader usecase and return before the AUType switch,
            // whatever the block above chose.
            if (TCOType == TCOType.READER)
            {
                Usecase = TCUsecase.READER;
                return;
            }
            // Defaults by AUType, several of them keyed by the logical device number taken from
            // the ID. Cases that only break keep what the block above produced, which is still
            // UNUSED if it produced nothing.
            switch (AUType)
            {
                case AUType.AR1:
                case AUType.ARMINI:
                case AUType.AVI:
                case AUType.AOPI:
                case AUType.AMK:
                    {
                        Usecase = TCUsecase.ALARM_INPUT;
                        break;
                    }
                case AUType.ADPI:
                case AUType.A2DPI:
                case AUType.ATI:
                    Usecase = TCUsecase.FIRE;
                    break;
                case AUType.MKZ:
                    Usecase = TCUsecase.FAILURE_INPUT;
                    break;                
                case AUType.A2RPI:
                    {
                     
                        // ID 0 is left unassigned so that the default is picked once a real ID is
                        // set.
                        if (ID == 0)
                            break;

                        if (ID.AddrGetLogicalDevice() == 0) // РПИ
                        {
                            Usecase = TCUsecase.MANUAL_FIRE;
                            break;  
                        }
                        
                        // Кнопки
                        Usecase = TCUsecase.FAILURE_INPUT;
                        break;
                    }
                case AUType.A2ISM2:
                    {
                        var logDev = ID.AddrGetLogicalDevice();
                        // For A2ISM2, logical devices 0 and 3 are alarm inputs, 1 and 2 are
                        // outputs, and anything else is a failure input.
                        switch (logDev)
                        {
                            case 0:
                                Usecase = TCUsecase.ALARM_INPUT; 
                                break;
                            
                            case 1: 
                            case 2:
                                Usecase = TCUsecase.UNIVERSAL_OUTPUT; 
                                break;
                            
                            case 3:
                                Usecase = TCUsecase.ALARM_INPUT;                                 
                                break;
                            
                            default:
                                Usecase = TCUsecase.FAILURE_INPUT;
                                break;
                        }
                        break;
                    }
                case AUType.AR5:
                    {
                        // For AR5, logical devices 5 and 6 become fire, 11 becomes a failure
                        // input, and every other one an alarm input.
                        var logDev = ID.AddrGetLogicalDevice();

                        // БРШС и МРТ А14 пожар
                        if (logDev == 5 || logDev == 6)
                        {                            
                            Usecase = TCUsecase.FIRE;
                        }

                        // ШС разомкнут и Пуск МПТ
                        else if (logDev == 11)
                        {
                            Usecase = TCUsecase.FAILURE_INPUT;
                        }

                        else Usecase = TCUsecase.ALARM_INPUT;
                        break;
                    }

                case AUType.IRS: Usecase = TCUsecase.ALARM_INPUT; 
                    break;
                
                case AUType.OSZ: Usecase = TCUsecase.ANNUNCIATOR; 
                    break;
                
                case AUType.MPT:
                    {
                        // Logical device 0 is a failure input, and every other logical device
                        // becomes an extinguishing output.
                        if (ID.AddrGetLogicalDevice() == 0)
                            Usecase = TCUsecase.FAILURE_INPUT;
                             
                        else
                            Usecase = TCUsecase.EXTINGUISH_OUTPUT;
                        break;
                    }
                case AUType.ISM1:
                case AUType.ISM2:
                case AUType.ISM4:
                case AUType.ISM5:
                    {
                        // These ISM types receive no default here.
                        break;
                    }
                case AUType.ISM220:
                    {
                        // For ISM220, logical device 0 is a failure input, 1 is an output, and the
                        // rest are alarm inputs.
                        var logDev = ID.AddrGetLogicalDevice();

                        if (logDev == 0)
                        {
                            Usecase = TCUsecase.FAILURE_INPUT;
                            break;
                        }
                        if (logDev == 1)
                        {
                            Usecase = TCUsecase.UNIVERSAL_OUTPUT;
                            break;
                        }
                        Usecase = TCUsecase.ALARM_INPUT;
                        break;
                    }
                default: 
                    break;
            }
        }       
    }
}
