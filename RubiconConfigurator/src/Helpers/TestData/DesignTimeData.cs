/*
 * Sample objects for views to show at design time. Each getter except Wires builds a new object on
 * every read, so the values never reflect edits. The sample device type and the limits come from
 * the SolsaRio library.
 */
using RubiconConfigurator.Views.ScriptInstructions;
using SolsaRio;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Enums.Script;
using System.Collections.Generic;
using System.Windows.Forms;


namespace RubiconConfigurator.Helpers.TestData
{
    public class DesignTimeData
    {
        /// <summary>
        /// The nested initializers such as Cfg = { ... } set members on the objects the Statistic
        /// constructor already created, not new ones. Each Max comes from RubiconManager for the
        /// PPKU140G_IP type. File, Node and User set no Value, so they keep whatever the
        /// constructor gave them.
        /// </summary>
        public static Statistic Statistic
        {
            get
            {
                var ppkType = PPKType.PPKU140G_IP;
                return new Statistic(ppkType)
                {
                    Cfg = { Max = RubiconManager.GetMaxCfgSize(ppkType), Value = 25 },
                    Nets = { Max = RubiconManager.GetMaxNetDeviceCount(ppkType), Value = 16 },
                    KA2 = { Max = RubiconManager.GetMaxKa2DeviceCount(ppkType), Value = 260 },
                    Area = { Max = RubiconManager.GetMaxAreaCount(ppkType), Value = 13 },
                    File = { Max = RubiconManager.GetMaxFileCount(ppkType), },
                    Node = { Max = RubiconManager.GetMaxNodeCount(ppkType) },
                    User = { Max = RubiconManager.GetMaxUserCount(ppkType) }
                };
            }
        }

        /// <summary>
        /// Four sample AU elements, all with address 0 and serial number 0. The Type initializer
        /// runs after the constructor, so it decides the final Type.
        /// </summary>
        public IEnumerable<SNElement> AUDevices
        {
            get
            {
                return new List<SNElement>() 
                { 
                    new SNElement(AUType.UK01)
                    { 
                        Address = 0, 
                        Description = "Кыс",  
                        SerialNumber = 0u, 
                        Type = AUType.UK01 
                    },                   
                    new SNElement(AUType.АУ_С2000)
                    { 
                        Address = 0, 
                        Description = "Жопа", 
                        SerialNumber = 0u, 
                        Type = AUType.АУ_Гранит 
                    },
                    new SNElement(AUType.АУ_Р3)
                    { 
                        Address = 0, 
                        Description = "Писька", 
                        SerialNumber = 0u, 
                        Type = AUType.АУ_С2000 
                    },
                    new SNElement(AUType.UK02)
                    { 
                        Address = 0, 
                        Description = "Короновирус",  
                        SerialNumber = 0u, 
                        Type = AUType.UK02 
                    }
                };
            }
        }

        /// <summary>
        /// Both constructor arguments are null, so a view bound to this sample gets only the three
        /// properties set here.
        /// </summary>
        public InstructionView Instruction
        {
            get
            {
                return new InstructionView(null, null)
                {
                    InstructionType = InstructionType.SetBit,
                    ObjectType = ConfigType.AddressWire,
                    Action = 1312
                };

            }

        }

        public SKIU06 CFG
        {
            get { return new SKIU06(); }
        }

        /// <summary>
        /// Sample button set and prompt text for a message-box-style view.
        /// </summary>
        public MessageBoxButtons BoxButtons => MessageBoxButtons.YesNo;
        public string Content => "Вы уверены, что уверены в своей уверенной уверенности?";
        /// <summary>
        /// Unlike the getters above, this array is created once per DesignTimeData instance and can
        /// be replaced. Each wire has only a name, so WireTypes stays null and WireType stays 0.
        /// </summary>
        public SKSHSWire[] Wires { get; set; } = new SKSHSWire[]{
            new SKSHSWire(){ WireName = "Шлейф 1"},
            new SKSHSWire(){ WireName = "Шлейф 2"},
            new SKSHSWire(){ WireName = "Шлейф 3"},
            new SKSHSWire(){ WireName = "Шлейф 4"}
        };
    }
}
