/*
 * Classifies and builds 16-bit object identifiers, and translates between object usecases and
 * object types. Addressable analog ids pack three fields: the top four bits hold the line number
 * plus 9, bits 4 to 11 the device address and the low four bits the logical device, which the Addr
 * getters and setters read and write. GetTypeByUsecase chooses a type from a usecase and the id's
 * range. GetUsecaseByType goes the other way and lists the usecases offered for a type.
 */
using System.Collections.Generic;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.Extensions
{
    public static class TCOExtensions
    {
        /// <summary>
        /// Tests an id against a system object kind, using the type's value as a base for ranges or
        /// as an exact id.
        /// </summary>
        public static bool IsType(SYSTEMTCOID type, ushort id)
        {
            switch (type)
            {
                case SYSTEMTCOID.ID_BISINDICATOR:
                    // Indicator ids lie strictly between the base and base + 64, that is base + 1
                    // to base + 63; the base itself does not match.
                    return id > (ushort)type && id < (ushort)type + 64;
                case SYSTEMTCOID.ID_RELAY:
                case SYSTEMTCOID.ID_OUT:
                case SYSTEMTCOID.ID_PCN:
                    // Shifting right and then left by 8 clears the low byte. Any id sharing the
                    // type's high byte matches, provided the type value's own low byte is zero.
                    return id >> 8 << 8 == (ushort)type;
                case SYSTEMTCOID.ID_WIRE1:
                case SYSTEMTCOID.ID_WIRE2:
                    // Both wire kinds use the same test: zero in the low twelve bits and a top
                    // nibble from 8 to 15, so 0x8000, 0x9000 up to 0xF000. The specific type value
                    // is not compared.
                    return ((id & 0x0FFF) == 0) && (id >> 12 >= 8) && (id >> 12 <= 15);
                default:
                    return id == (ushort)type;
            }
        }

        public static bool IsAddrAnalogTCO(this ushort id)
        {
            return (id > 0xA000) && (id < 0xC000) && (id != 0xB000);
        }

        public static byte GetAddressFromSNID(this ushort snidID)
        {
            // Bits 4 to 11, the device address.
            return (byte)((snidID >> 4) & 0xFF);
        }
        public static byte AddrGetLineNumber(this ushort snidID)
        {
            return (byte)((snidID >> 12) - 9);
        }
        public static byte AddrGetLogicalDevice(this ushort snidID)
        {
            return (byte)(snidID & 0x0F);
        }

        public static void AddrSetAddress(ref ushort snidID, byte value)
        {
            // The mask 0xF00F keeps the line nibble and the logical device and replaces only the
            // address bits.
            snidID = (ushort)((value << 4) | (snidID & 0xF00F));
        }

        public static void AddrSetLineNumber(ref ushort snidID, byte value)
        {
            snidID = (ushort)(((value + 9) << 12) | snidID);
        }

        public static void AddrSetLogicalDevice(ref ushort snidID, byte value)
        {
            // Keeps the upper twelve bits and replaces the low four.
            snidID = (ushort)(value | (snidID & 0xFFF0));
        }

        public static ushort AddrGetAddressAnalogID(byte address, byte line, byte logic)
        {
            ushort snid = 0;
            AddrSetAddress(ref snid, address);
            AddrSetLineNumber(ref snid, line);
            AddrSetLogicalDevice(ref snid, logic);

            return snid;
        }

        public static TCOType GetTypeByUsecase(TCUsecase uc, ushort id)
        {
            switch (uc)
            {
                //Входы
                case TCUsecase.TECHNO_INPUT: 
                case TCUsecase.RESET_INPUT: 
                case TCUsecase.FIRE: 
                case TCUsecase.MANUAL_FIRE: 
                case TCUsecase.ALARM_INPUT:
                case TCUsecase.BUTTON_ARM:
                case TCUsecase.BUTTON_DISARM:
                case TCUsecase.DUTY_CONTROL_INPUT:
                case TCUsecase.REMOTE_CONTROL_INPUT:
                case TCUsecase.LAUNCH_ENDS_INPUT:
                case TCUsecase.LAUNCH_CANCELED_INPUT:
                case TCUsecase.FAILURE_INPUT:
                case TCUsecase.FALSE_FIRE:
                    // The address range is tested before IsRiletaId, so an id in both counts as
                    // addressable; anything else is a system input.
                    if (IsAddrAnalogTCO(id))
                        return TCOType.ADDR_INPUT;
                    else if (SolsaRio.Configurations.RkLadoga.RkDevice.IsRiletaId(id))
                        return TCOType.RIELTA_INPUT;
                    return TCOType.SYS_INPUT;
                //Выходы
                case TCUsecase.FAILURE_OUTPUT:
                case TCUsecase.FIRE1_OUTPUT:
                case TCUsecase.FIRE2_OUTPUT:
                case TCUsecase.ALARM_OUTPUT:
                case TCUsecase.EXTINGUISH_OUTPUT:
                case TCUsecase.EVACUATION_OUTPUT:
                case TCUsecase.UNIVERSAL_OUTPUT:
                case TCUsecase.SOUND_AND_LIGHT_OUTPUT:
                    if (IsAddrAnalogTCO(id))
                        return TCOType.ADDR_OUTPUT;
                    else if (SolsaRio.Configurations.RkLadoga.RkDevice.IsRiletaId(id))
                        return TCOType.RIELTA_OUTPUT;
                    return TCOType.SYS_OUTPUT;

                case TCUsecase.ANNUNCIATOR:
                    // Annunciators in 0x2201 to 0x22FF are addressable outputs. GetUsecaseByType
                    // offers ANNUNCIATOR back for outputs in the same range.
                    if (id >= 0x2201 && id <= 0x22FF)
                        return TCOType.ADDR_OUTPUT;
                    return TCOType.SYS_BISINDICATOR;

                case TCUsecase.READER:
                    return TCOType.READER;

                case TCUsecase.ACCESS_POINT:
                    return TCOType.SYS_AP;
                case TCUsecase.DIRECTION:
                    return TCOType.SYS_INPUT;
            }

            // Usecases not listed above fall through to UNDEFINED.
            return TCOType.UNDEFINED;
        }

        /// <summary>
        /// Builds the usecases offered for an object type, in the order added. The device kind and
        /// the id narrow or extend the list, and an unlisted type gives an empty list.
        /// </summary>
        public static List<TCUsecase> GetUsecaseByType(TCOType type, ushort objID, AUType sis_addr)
        {
            List<TCUsecase> ucs = new List<TCUsecase>();

            switch (type)
            {
                //Выход
                case TCOType.SYS_OUTPUT:
                case TCOType.ADDR_OUTPUT:
                case TCOType.RIELTA_OUTPUT:
                    // Outputs of an OSZ device offer only ANNUNCIATOR.
                    if (sis_addr == AUType.OSZ)
                        ucs.Add(TCUsecase.ANNUNCIATOR);
                    else
                    {
                        ucs.Add(TCUsecase.FIRE1_OUTPUT);
                        ucs.Add(TCUsecase.FIRE2_OUTPUT);
                        ucs.Add(TCUsecase.FAILURE_OUTPUT);
                        ucs.Add(TCUsecase.ALARM_OUTPUT);
                        ucs.Add(TCUsecase.UNIVERSAL_OUTPUT);
                        ucs.Add(TCUsecase.EVACUATION_OUTPUT);
                        ucs.Add(TCUsecase.EXTINGUISH_OUTPUT);
                        if (objID >= 0x2201 && objID <= 0x22ff)
                            ucs.Add(TCUsecase.ANNUNCIATOR);
                        ucs.Add(TCUsecase.SOUND_AND_LIGHT_OUTPUT);
                    }
                    break;

                case TCOType.SYS_INPUT:
                case TCOType.ADDR_INPUT:
                case TCOType.RIELTA_INPUT:
                    // Inputs whose high byte is 0x27 offer only FALSE_FIRE.
                    if ((objID >> 8) == 0x27)//indr short
                        ucs.Add(TCUsecase.FALSE_FIRE);
                    else
                    {
                        ucs.Add(TCUsecase.FIRE);
                        ucs.Add(TCUsecase.MANUAL_FIRE);
                        ucs.Add(TCUsecase.TECHNO_INPUT);
                        ucs.Add(TCUsecase.FAILURE_INPUT);
                        ucs.Add(TCUsecase.SOUND_AND_LIGHT_OUTPUT);
                        ucs.Add(TCUsecase.ALARM_INPUT);
                        ucs.Add(TCUsecase.BUTTON_DISARM);
                        ucs.Add(TCUsecase.BUTTON_ARM);
                        ucs.Add(TCUsecase.LAUNCH_ENDS_INPUT);
                        ucs.Add(TCUsecase.LAUNCH_CANCELED_INPUT);
                        ucs.Add(TCUsecase.RESET_INPUT);
                        // ANNUNCIATOR is added for inputs only on AR5 devices whose logical-device
                        // nibble is 5.
                        if (sis_addr == AUType.AR5 && AddrGetLogicalDevice(objID) == 5)
                            ucs.Add(TCUsecase.ANNUNCIATOR);
                        ucs.Add(TCUsecase.DUTY_CONTROL_INPUT);
                    }
                    break;

                case TCOType.SYS_BISINDICATOR:
                    ucs.Add(TCUsecase.ANNUNCIATOR);
                    break;
                case TCOType.READER:
                    ucs.Add(TCUsecase.READER);
                    break;

                case TCOType.SYS_AP:
                    ucs.Add(TCUsecase.ACCESS_POINT);
                    break;

                case TCOType.AREA_LINK:
                    ucs.Add(TCUsecase.DIRECTION);
                    break;

                case TCOType.TCO_SCRIPT:
                    ucs.Add(TCUsecase.UNIVERSAL_OUTPUT);
                    break;
            }
            return ucs;
        }
    }
}
