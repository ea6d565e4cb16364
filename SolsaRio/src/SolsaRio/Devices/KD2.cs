/*
 * Models the KD2 access controller: eight data bytes after the header hold two access points of
 * four bytes each, AP1 right after the header and AP2 four bytes later. Each KD2_AP keeps the
 * array it was given and its start index, and reads and writes its fields there. Apart from the AP
 * number it has no state of its own. Both constructors create the two views, but only the default
 * one also writes the factory settings. Within each block, byte 0 packs flags and the access point
 * type, bytes 1 and 2 hold the open and hold times, and byte 3 holds the ReaderSettings flags.
 */
using System;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace SolsaRio.Devices
{
    public sealed class KD2 : NetDevice
    {
        /// <summary>
        /// Two KD2_AP blocks of KD2_AP.DATALENGTH bytes each, laid end to end.
        /// </summary>
        private const int DATALENGTH = 8;

        public override NetDevType Type => NetDevType.KD2;

        public KD2_AP AP1 { get; private set; }
        public KD2_AP AP2 { get; private set; }

        public KD2() : base(DATALENGTH)
        {
            setDefaultProperties();
        }

        /// <summary>
        /// Only the views are created here, so every AP value comes from the bytes passed in.
        /// </summary>
        public KD2(byte[] data) : base(data)
        {
            createAPs();
        }

        #region private
        private void setDefaultProperties()
        {
            // The views must exist before any AP property is set, because the setters write
            // through them.
            createAPs();

            AP1.HoldDoorInd = true;
            AP1.DoorBreakInd = true;
            AP1.OpenTime = 5;
            AP1.HoldTime = 30;
            // Assigning the whole ReaderSettings value overwrites byte 3 of the block at once,
            // replacing any reader flags set before.
            AP1.ReaderSettings = ReaderSettings.WIEGAND;
            AP1.ApType = APType.READER_BUTTON_OUT;

            // AP2 gets the same defaults as AP1.
            AP2.HoldDoorInd = true;
            AP2.DoorBreakInd = true;
            AP2.OpenTime = 5;
            AP2.HoldTime = 30;
            AP2.ReaderSettings = ReaderSettings.WIEGAND;
            AP2.ApType = APType.READER_BUTTON_OUT;
        }

        /// <summary>
        /// AP2 starts KD2_AP.DATALENGTH bytes after AP1, so KD2's eight data bytes cover both
        /// blocks only while a block is four bytes long.
        /// </summary>
        private void createAPs()
        {
            AP1 = new KD2_AP(1, Data, HeaderSize);
            AP2 = new KD2_AP(2, Data, HeaderSize + KD2_AP.DATALENGTH);
        }
        #endregion

        #region internal classes

        /// <summary>
        /// View over one four-byte access point block inside a device byte array. It copies
        /// nothing, so two views with the same array and index see each other's writes.
        /// </summary>
        public class KD2_AP
        {
            public const int DATALENGTH = 4;

            private readonly byte[] _data;
            /// <summary>
            /// Index of the block's first byte in _data; the fields sit at offsets 0 to 3 from it.
            /// </summary>
            private readonly int _startInd;

            /// <summary>
            /// KD2 sets this to 1 or 2; it is not stored in the data bytes.
            /// </summary>
            public byte APNumber { get; set; }

            internal KD2_AP(byte apNumber, byte[] data, int startIndex)
            {
                APNumber = apNumber;
                _data = data;
                _startInd = startIndex;
            }

            /// <summary>
            /// Индикация удержания дверной шиты в прибора 
            /// </summary>
            public bool HoldDoorInd
            {
                // Bit 0 of the block's flag byte. SetBit returns the updated byte, which the
                // setter writes back.
                get => Utils.Utils.GetBit(_data[_startInd], 0);
                set => _data[_startInd] = Utils.Utils.SetBit(_data[_startInd], 0, value);
            }
            /// <summary>
            /// Ативизация вакта при открытии двери в нен для доступа
            /// </summary>
            public bool DoorBreakInd
            {
                // Bit 1 of the same flag byte.
                get => Utils.Utils.GetBit(_data[_startInd], 1);
                set => _data[_startInd] = Utils.Utils.SetBit(_data[_startInd], 1, value);
            }
            /// <summary>
            /// Тип точки доступа
            /// </summary>
            public APType ApType
            {
                // Packed field read with GetBits at position 2 and width argument 3, between
                // DoorBreakInd's bit 1 and NoButton's bit 5. The setter casts the enum to a byte
                // before packing it.
                get => (APType)Utils.Utils.GetBits(_data[_startInd], 2, 3);
                set => _data[_startInd] = Utils.Utils.SetBits(_data[_startInd], 2, (byte)value, 3);
            }
            /// <summary>
            /// Отсутствие кнопки выхода в точке доступа
            /// </summary>
            public bool NoButton
            {
                // Bit 5 of the flag byte.
                get => Utils.Utils.GetBit(_data[_startInd], 5);
                set => _data[_startInd] = Utils.Utils.SetBit(_data[_startInd], 5, value);
            }
            /// <summary>
            /// Отсутстиве определения КЗ замка на точке доступа
            /// </summary>
            public bool NoShortLock
            {
                // Bit 6; no property here uses bit 7 of the flag byte.
                get => Utils.Utils.GetBit(_data[_startInd], 6);
                set => _data[_startInd] = Utils.Utils.SetBit(_data[_startInd], 6, value);
            }
            /// <summary>
            /// Время открытия замка на открытие в сек
            /// </summary>
            public byte OpenTime
            {
                // Byte 1 of the block: one unsigned byte of seconds, so 0 to 255.
                get => _data[_startInd + 1];
                set => _data[_startInd + 1] = value;
            }
            /// <summary>
            /// Время удержания в сек
            /// </summary>
            public byte HoldTime
            {
                // Byte 2 of the block, also 0 to 255 seconds.
                get => _data[_startInd + 2];
                set => _data[_startInd + 2] = value;
            }

            /// <summary>
            /// Интерфейс считывателя "Wiegand"
            /// </summary>
            public bool IsWiegand
            {
                // This and the flag properties below read and rewrite ReaderSettings. Each reads
                // byte 3, changes one flag and writes the whole byte back, leaving the other flags
                // as they were.
                get => ReaderSettings.HasFlag(ReaderSettings.WIEGAND);
                set
                {
                    // Only WIEGAND is changed here and IBUTTON26 keeps its value. ReaderInterface
                    // still reports Wiegand26 while WIEGAND is set.
                    if (value)
                        ReaderSettings |= ReaderSettings.WIEGAND;
                    else
                        ReaderSettings &= ~ReaderSettings.WIEGAND;
                }
            }

            /// <summary>
            /// Запретить ввод PIN-кода первого/единственного считывателя
            /// </summary>
            public bool DenyPin
            {
                get => ReaderSettings.HasFlag(ReaderSettings.DENY_PIN_READER1);
                set
                {
                    if (value)
                        ReaderSettings |= ReaderSettings.DENY_PIN_READER1;
                    else
                        ReaderSettings &= ~ReaderSettings.DENY_PIN_READER1;
                }
            }

            /// <summary>
            /// Для первого/единственного считывателя требовать ввод карты и PIN-кода 
            /// </summary>
            public bool CardAndPIN
            {
                get => ReaderSettings.HasFlag(ReaderSettings.REQUIRE_PIN_AND_CARD_READER1);
                set
                {
                    if (value)
                        ReaderSettings |= ReaderSettings.REQUIRE_PIN_AND_CARD_READER1;
                    else
                        ReaderSettings &= ~ReaderSettings.REQUIRE_PIN_AND_CARD_READER1;
                }
            }
            /// <summary>
            /// Запретить ввод PIN-кода второго считывателя
            /// </summary>
            public bool DenyPinReader2
            {
                get => ReaderSettings.HasFlag(ReaderSettings.DENY_PIN_READER2);
                set
                {
                    if (value)
                        ReaderSettings |= ReaderSettings.DENY_PIN_READER2;
                    else
                        ReaderSettings &= ~ReaderSettings.DENY_PIN_READER2;
                }
            }

            /// <summary>
            /// Для второго считывателя требовать ввод карты и PIN-кода
            /// </summary>
            public bool CardAndPINReader2
            {
                get => ReaderSettings.HasFlag(ReaderSettings.REQUIRE_PIN_AND_CARD_READER2);
                set
                {
                    if (value)
                        ReaderSettings |= ReaderSettings.REQUIRE_PIN_AND_CARD_READER2;
                    else
                        ReaderSettings &= ~ReaderSettings.REQUIRE_PIN_AND_CARD_READER2;
                }
            }

            /// <summary>
            /// Полная загрузка базы данных идентификаторов 
            /// </summary>
            public bool FullLoad
            {
                get => ReaderSettings.HasFlag(ReaderSettings.FULL_LOAD);
                set
                {
                    if (value)
                        ReaderSettings |= ReaderSettings.FULL_LOAD;
                    else
                        ReaderSettings &= ~ReaderSettings.FULL_LOAD;
                }
            }
            /// <summary>
            /// Тип интерфейса
            /// </summary>
            public ReaderInterface ReaderInterface
            {
                get
                {
                    // WIEGAND takes priority: with both WIEGAND and IBUTTON26 set the result is
                    // Wiegand26, and with neither set it is TouchMemory_IButton.
                    if (ReaderSettings.HasFlag(ReaderSettings.WIEGAND))
                        return ReaderInterface.Wiegand26;
                    return ReaderSettings.HasFlag(ReaderSettings.IBUTTON26)
                        ? ReaderInterface.TouchMemory_IButton26
                        : ReaderInterface.TouchMemory_IButton;
                }
                set
                {
                    // Keeps the two interface flags exclusive: each named case clears the other
                    // flag before setting its own. Any other value clears both, and the getter
                    // then reads back TouchMemory_IButton.
                    switch (value)
                    {
                        case ReaderInterface.Wiegand26:
                            ReaderSettings &= ~ReaderSettings.IBUTTON26;
                            ReaderSettings |= ReaderSettings.WIEGAND;
                            break;
                        case ReaderInterface.TouchMemory_IButton26:
                            ReaderSettings &= ~ReaderSettings.WIEGAND;
                            ReaderSettings |= ReaderSettings.IBUTTON26;
                            break;
                        default:
                            ReaderSettings &= ~ReaderSettings.WIEGAND;
                            ReaderSettings &= ~ReaderSettings.IBUTTON26;
                            break;
                    }
                }
            }
            /// <summary>
            /// Выгружать логи с карт Mifare
            /// </summary>
            public bool ReadLogs
            {
                get => ReaderSettings.HasFlag(ReaderSettings.READ_LOGS);
                set
                {
                    if (value)
                        ReaderSettings |= ReaderSettings.READ_LOGS;
                    else
                        ReaderSettings &= ~ReaderSettings.READ_LOGS;
                }
            }

            public ReaderSettings ReaderSettings
            {
                // Byte 3 of the block is cast straight to the flags enum. Bits with no named flag
                // are therefore kept and written back unchanged.
                get => (ReaderSettings)_data[_startInd + 3];
                set => _data[_startInd + 3] = (byte)value;
            }
        }
        #endregion
    }
}
