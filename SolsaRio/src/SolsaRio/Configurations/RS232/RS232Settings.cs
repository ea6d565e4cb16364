/*
 * Holds the 182-byte configuration of an RS232 module. Bytes 0 and 1 hold the port number and
 * hardware version, byte 2 the connected device type and bytes 4–7 the interface speed. From byte
 * 8 on is a configuration area given to both the Modem and Archer views. Setting Type writes the
 * type byte and applies that type's defaults; for the modem and Archer types it first zeroes the
 * area from byte 8. Both constructors create the two views, and the parameterless one also sets
 * port 2 and version 0.
 */
using SolsaRio.Enums;
using System;

namespace SolsaRio.Configurations.RS232
{
    /// <summary>
    /// СП03-РС232
    /// 182 байта
    /// </summary>
    public sealed class RS232Settings : ConfigObjectBase
    {
        public const int DATALENGTH = 182;
        public const uint DEFAULTCODE = 572657937;

        /// <summary>
        /// Starts from 182 zero bytes, so the type byte and Speed begin at zero.
        /// </summary>
        public RS232Settings (): base(new byte[DATALENGTH])
        {
            setDefaultProperties();
        }

        public RS232Settings (byte[] data): base(data)
        {
            // No defaults are applied here; every value comes from the given bytes.
            createModem();
            createArcher();
        }

        internal const FileIDS FILEID = FileIDS.RS232CONF;


        protected override ConfigType ConfigType
        {
            get
            {
                return ConfigType.PPK;
            }
        }


        private void setDefaultProperties()
        {
            // Port 2 and version 0 are the defaults for a new module, while Type and Speed are
            // left at zero.
            PortNum = 0x02;
            HdVersion = 0;

            createModem();
            createArcher();
        }


        private void createModem()
        {
            // Given the same buffer and offset as the Archer view created below.
            Modem = new ModemConfig(Data, 8);
        }

        private void createArcher()
        {
            Archer = new ArcherConfig(Data, 8);
        }


        /// <summary>
        /// Номер порта, к которому подключён модуль РС232 [0..3]
        /// </summary>
        private byte PortNum
        {
            get
            {
                return Data[0];
            }
            set
            {
                Data[0] = value;
            }
        }

        private byte HdVersion
        {
            get
            {
                return Data[1];
            }
            set
            {
                Data[1] = value;
            }
        }

        /// <summary>
        /// Тип подключаемого устройства
        /// </summary>
        public RS232TYPE Type
        {
            get
            {
                return (RS232TYPE) Data[2];
            }
            set
            {
                // The type byte is written before any defaults, so Type reads back the new value
                // even for types without a case below, which change nothing else.
                Data[2] = (byte) value;
                // Only these four types set a speed; any other value keeps the current speed and
                // configuration area.
                switch (value)
                {
                    // Отключен
                    case RS232TYPE.DISABLED:
                        {
                            Speed = 0;
                            break;
                        }

                    // Принтер
                    case RS232TYPE.PRINTER:
                        {
                            Speed = 1200;
                            break;
                        }

                    // Модем
                    case RS232TYPE.MODEM:
                        {
                            Speed = 115200;
                            // Zeroing runs before the defaults below are assigned and clears the
                            // whole area from byte 8 to 181, which is 174 bytes.
                            clearConfigData();
                            
                            Modem.EnableSendSMS = true;
                            Modem.EnableReceiveSMS = true;
                            Modem.EnabledGPRS = 0;
                            Modem.Timeout = 300000; // 5 минут
                            Modem.Interval = 0; // 0 минут
                            Modem.Port = 14000;
                            
                            break;
                        }

                    // Главный контроллер Таргет
                    case RS232TYPE.ARCHER:
                        {
                            Speed = 57600;
                            // The same clearing as for the modem, again before the Archer defaults
                            // are assigned.
                            clearConfigData();

                            Archer.Code = DEFAULTCODE;
                            Archer.Routing = Routing.DYNAMIC;
                            Archer.GlobalSections = GLOBALSECTIONS.SHOW;
                            Archer.LocalSectionsMask = 1;
                            Archer.DevicesMask = 1;
                            
                            break;
                        }
                }
            }
        }

        private void clearConfigData ()
        {
            // Covers bytes 8 to 181 of the 182-byte buffer; the port, version, type and speed
            // fields in bytes 0–7 are kept.
            for (int i = 8; i < Data.Length; i++)
            {
                Data[i] = 0;
            }
        }

        /// <summary>
        /// Скорость интерфейса
        /// </summary>
        public uint Speed
        {
            get
            {
                // Stored as four bytes at offset 4 in BitConverter's byte order, so 115200
                // occupies bytes 4–7.
                return BitConverter.ToUInt32(Data, 4);
            }
            set
            {
                BitConverter.GetBytes(value).CopyTo(Data, 4);
            }
        }

        /// <summary>
        /// Настройки модема
        /// </summary>
        public ModemConfig Modem { get; private set; }

        /// <summary>
        /// Конфигурация сетевого регистратора Archer
        /// </summary>
        public ArcherConfig Archer { get; private set; }
    }
}
