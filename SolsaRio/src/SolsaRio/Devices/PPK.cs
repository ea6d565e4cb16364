using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Periphery;
using SolsaRio.Enums;

namespace SolsaRio.Devices
{
    /// <summary>
    /// Сам прибор ППК как сетевое устройство: only the HID header in its data; the periphery
    /// settings it carries are kept in their own file.
    /// </summary>
    public sealed class PPK : NetDevice
    {
        public override NetDevType Type => NetDevType.PPK;

        /// <summary>
        /// Версия (модель) прибора.
        /// </summary>
        public PPKType PPKVersion { get; }

        /// <summary>
        /// Настройки сетевой периферии прибора.
        /// </summary>
        public PeripheryConf PeripheryConf { get; set; }

        public PPK(PPKType version) : base(0)
        {
            PPKVersion = version;
        }
    }
}
