/*
 * Turns a raw network-device file into the matching device configuration object. After the base
 * constructor runs, parseFileData reads the first four bytes as a HID and picks a device class
 * from its DeviceType. It builds that class from the whole FileData and then stamps the file ID
 * onto the new object. Files shorter than four bytes leave HID unset. Device types without a case
 * set HID but leave ConfigObject as it was and skip the file ID copy.
 */
using System;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations;
using SolsaRio.Enums;
using SolsaRio.Devices;
using SolsaRio.Configurations.RkLadoga;

namespace SolsaRio.ConfigFiles
{
    public class NetDevFile : AbstractFile<NetDevice>
    {
        /// <summary>
        /// Set by parseFileData from the first four bytes. It stays at its default when FileData is
        /// missing or shorter than that.
        /// </summary>
        public HID HID { get; private set; }

        public override string Description
        {
            get
            {
                // The ID is shown as lowercase hex without a prefix, so file 0x1A2 ends in 1a2.
                return "Файл СУ " + ((ushort)FileID).ToString("x");
            }
        }

        public NetDevFile (byte[] data) : base (data)
        {
            parseFileData();
        }


        private void parseFileData ()
        {
            // Four bytes are the minimum needed for the HID header.
            if (FileData == null || FileData.Length < 4)
                return;

            var hid = new byte[4];
            // Only the header is copied for the HID. Each device constructor below still receives
            // the full FileData, header included.
            Array.Copy (FileData, 0, hid, 0, 4);
            HID = new HID (hid);

            // Each case builds one configuration class from the same bytes. A device type with no
            // case here is left unparsed, so supporting a new type means adding a case.
            switch (HID.DeviceType)
            {

                case NetDevType.SKSHS01:
                    {
                        ConfigObject = new SKSHS01 (FileData);
                        break;
                    }
                case NetDevType.SKIU01:
                    {
                        ConfigObject = new SKIU01 (FileData);
                        break;
                    }
                case NetDevType.SKSHS02:
                    {
                        ConfigObject = new SKSHS02 (FileData);
                        break;
                    }
                case NetDevType.BIS_01:
                    {
                        ConfigObject = new BIS01 (FileData);
                        break;
                    }
                case NetDevType.PUO3:
                    {
                        ConfigObject = new PU03 (FileData);
                        break;
                    }
                case NetDevType.PUO3R:
                    {
                        ConfigObject = new PUO03r (FileData);
                        break;
                    }
                case NetDevType.KA2:
                    {
                        ConfigObject = new KA2 (FileData);
                        break;
                    }
                case NetDevType.KD2:
                    {
                        ConfigObject = new KD2 (FileData);
                        break;
                    }
                case NetDevType.SKSHS04:
                    {
                        ConfigObject = new SKSHS04 (FileData);
                        break;
                    }
                case NetDevType.PPD01:
                    {
                        ConfigObject = new PPD (FileData);
                        break;
                    }
                case NetDevType.SKIU02:
                    {
                        ConfigObject = new SKIU02 (FileData);
                        break;
                    }
                case NetDevType.BIS:
                    {
                        ConfigObject = new BISR (FileData);
                        break;
                    }
                case NetDevType.SKUP:
                    {
                        ConfigObject = new SKUP (FileData);
                        break;
                    }
                case NetDevType.PPO01:
                    {
                        ConfigObject = new PPO (FileData);
                        break;
                    }
                case NetDevType.SKIU06:
                    {
                        ConfigObject = new SKIU06 (FileData);
                        break;
                    }
                case NetDevType.SKSHS16:
                    {
                        ConfigObject = new SKSHS16 (FileData);
                        break;
                    }
                case NetDevType.IBP12:
                    {
                        ConfigObject = new IBP (FileData);
                        break;
                    }
                case NetDevType.TI:
                    {
                        ConfigObject = new TI (FileData);
                        break;
                    }
                case NetDevType.RK:
                    {
                        ConfigObject = new RkLadoga (FileData);
                        break;
                    }
                // Unknown types return before the file ID assignment, so ConfigObject is not
                // replaced and gets no file ID.
                default:
                    return;
            }

            // The parsed object is given the ID of the file it came from.
            ConfigObject.FileID = (UInt16)FileID;
        }
    }
}
